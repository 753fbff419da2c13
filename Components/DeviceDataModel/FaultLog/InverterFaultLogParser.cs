/*
 * Turns a flat list of inverter log entries into decoded fault logs and writes them as a
 * plain-text report, optionally preceded by identity and history sections. The constructor packs
 * each run of four consecutive entries, eight 16-bit words apiece, into one 64-byte buffer and
 * passes it with the scaling factors to DecodedFaultLog. The three Set methods store optional
 * sections that OutputDefaultFaultLogReport writes before the fault entries. Calling a section's
 * Output method directly before its Set method throws. Every line of a fault entry is rendered by
 * DecodedFaultLogItem.ToString with the chosen formatter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using DeviceDataModel.History;
using DeviceDataModel.Identity;

namespace DeviceDataModel.FaultLog
{
    public sealed class InverterFaultLogParser
    {
        /// <summary>
        /// Working buffer for one decoded log: four entries × eight words × two bytes = 64 bytes.
        /// Although the field is readonly, the constructor can still replace it with a fresh array
        /// after each group.
        /// </summary>
        private readonly byte[] _rawData = new byte[64];

        /// <summary>
        /// Optional report sections; each stays null until its Set method is called, and while null
        /// the default report leaves that section out.
        /// </summary>
        private DriveIdentityInfo _driveIdentityInfo;
        private DriveOperationalHistory _driveOperationalHistory;
        private PumpOperationalHistory _pumpOperationalHistory;
        /// <summary>
        /// One DecodedFaultLog per group of four entries, in input order.
        /// </summary>
        private List<DecodedFaultLog> _faultLog = new List<DecodedFaultLog>();

        /// <summary>
        /// Leaves the fault log list empty, so a report from this instance has the entries heading
        /// but no entries.
        /// </summary>
        public InverterFaultLogParser()
        {
        }

        /// <summary>
        /// LogEntries must be non-null and hold a multiple of four entries; a trailing group of one
        /// to three entries makes the i + 1 to i + 3 indexing run past the end and throw. LogID is
        /// not read, so grouping relies on list order alone: 8 entries give two logs, from entries
        /// 0–3 and 4–7.
        /// </summary>
        public InverterFaultLogParser(List<InverterLogEntry> LogEntries, InverterFaultLogScalingFactors scalingFactors)
        {
            this._faultLog = new List<DecodedFaultLog>();

            for (var i = 0; i < LogEntries.Count; i += 4)
            {
                // Entry k of the group (k = 0 to 3) fills bytes 16k to 16k + 15, with word n at
                // offset 16k + 2(n − 1); for example, the third entry's Entry5 lands at 32 + 8 =
                // 40. All 32 writes pass true as the last argument.
                ByteArrayConverter.FromU16(LogEntries[i].Entry1, this._rawData, 0, true);
                ByteArrayConverter.FromU16(LogEntries[i].Entry2, this._rawData, 2, true);
                ByteArrayConverter.FromU16(LogEntries[i].Entry3, this._rawData, 4, true);
                ByteArrayConverter.FromU16(LogEntries[i].Entry4, this._rawData, 6, true);
                ByteArrayConverter.FromU16(LogEntries[i].Entry5, this._rawData, 8, true);
                ByteArrayConverter.FromU16(LogEntries[i].Entry6, this._rawData, 10, true);
                ByteArrayConverter.FromU16(LogEntries[i].Entry7, this._rawData, 12, true);
                ByteArrayConverter.FromU16(LogEntries[i].Entry8, this._rawData, 14, true);

                ByteArrayConverter.FromU16(LogEntries[i + 1].Entry1, this._rawData, 16, true);
                ByteArrayConverter.FromU16(LogEntries[i + 1].Entry2, this._rawData, 18, true);
                ByteArrayConverter.FromU16(LogEntries[i + 1].Entry3, this._rawData, 20, true);
                ByteArrayConverter.FromU16(LogEntries[i + 1].Entry4, this._rawData, 22, true);
                ByteArrayConverter.FromU16(LogEntries[i + 1].Entry5, this._rawData, 24, true);
                ByteArrayConverter.FromU16(LogEntries[i + 1].Entry6, this._rawData, 26, true);
                ByteArrayConverter.FromU16(LogEntries[i + 1].Entry7, this._rawData, 28, true);
                ByteArrayConverter.FromU16(LogEntries[i + 1].Entry8, this._rawData, 30, true);

                ByteArrayConverter.FromU16(LogEntries[i + 2].Entry1, this._rawData, 32, true);
                ByteArrayConverter.FromU16(LogEntries[i + 2].Entry2, this._rawData, 34, true);
                ByteArrayConverter.FromU16(LogEntries[i + 2].Entry3, this._rawData, 36, true);
                ByteArrayConverter.FromU16(LogEntries[i + 2].Entry4, this._rawData, 38, true);
                ByteArrayConverter.FromU16(LogEntries[i + 2].Entry5, this._rawData, 40, true);
                ByteArrayConverter.FromU16(LogEntries[i + 2].Entry6, this._rawData, 42, true);
                ByteArrayConverter.FromU16(LogEntries[i + 2].Entry7, this._rawData, 44, true);
                ByteArrayConverter.FromU16(LogEntries[i + 2].Entry8, this._rawData, 46, true);

                ByteArrayConverter.FromU16(LogEntries[i + 3].Entry1, this._rawData, 48, true);
                ByteArrayConverter.FromU16(LogEntries[i + 3].Entry2, this._rawData, 50, true);
                ByteArrayConverter.FromU16(LogEntries[i + 3].Entry3, this._rawData, 52, true);
                ByteArrayConverter.FromU16(LogEntries[i + 3].Entry4, this._rawData, 54, true);
                ByteArrayConverter.FromU16(LogEntries[i + 3].Entry5, this._rawData, 56, true);
                ByteArrayConverter.FromU16(LogEntries[i + 3].Entry6, this._rawData, 58, true);
                ByteArrayConverter.FromU16(LogEntries[i + 3].Entry7, this._rawData, 60, true);
                ByteArrayConverter.FromU16(LogEntries[i + 3].Entry8, this._rawData, 62, true);

                // The filled buffer itself goes to DecodedFaultLog, and every log shares the same
                // scalingFactors instance.
                this._faultLog.Add(new DecodedFaultLog(this._rawData, scalingFactors));
                // Allocating a new buffer for the next group means the array just handed over is
                // never written by this parser again.
                this._rawData = new byte[64];
            }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so changes a caller makes to it show up in
        /// later reports.
        /// </summary>
        public List<DecodedFaultLog> DecodedFaultLogs
        {
            get { return this._faultLog; }
        }

        /// <summary>
        /// Each setter only replaces the stored reference; passing null drops that section from the
        /// default report again.
        /// </summary>
        public void SetDriveIdentityInfo(DriveIdentityInfo driveIdentityInfo)
        {
            this._driveIdentityInfo = driveIdentityInfo;
        }

        public void SetDriveOperationalHistory(DriveOperationalHistory driveOperationalHistory)
        {
            this._driveOperationalHistory = driveOperationalHistory;
        }

        public void SetPumpOperationalHistory(PumpOperationalHistory pumpOperationalHistory)
        {
            this._pumpOperationalHistory = pumpOperationalHistory;
        }

        /// <summary>
        /// Writes the sections in a fixed order: identity, drive history and pump history, each
        /// only if set and each followed by a blank line. It then writes the entries heading and,
        /// for every decoded log, its numbered heading, its items one per line and a blank line. A
        /// null output throws before anything is written.
        /// </summary>
        public void OutputDefaultFaultLogReport(StreamWriter output, IDecodedFaultLogItemFormatter faultLogItemFormatter)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            // A null formatter falls back to the shared static DefaultFormatter instead of
            // failing.
            if (faultLogItemFormatter == null)
            {
                faultLogItemFormatter = DecodedFaultLogItem.DefaultFormatter;
            }

            // These null checks keep the section methods from throwing InvalidOperationException,
            // and this report always asks for their headings.
            if (this._driveIdentityInfo != null)
            {
                this.OutputDriveIdentityInfo(output, true);
                output.WriteLine();
            }

            if (this._driveOperationalHistory != null)
            {
                this.OutputDriveOperationalHistory(output, true);
                output.WriteLine();
            }

            if (this._pumpOperationalHistory != null)
            {
                this.OutputPumpOperationalHistory(output, true);
                output.WriteLine();
            }

            this.OutputFaultLogEntriesHeading(output);
            var decodedFaultLogs = this.DecodedFaultLogs;
            for (var i = 0; i < decodedFaultLogs.Count; i++)
            {
                var decodedFaultLog = decodedFaultLogs[i];
                // The entry number is the list index, so the first entry is labelled 0.
                this.OutputFaultLogEntryHeading(output, i);
                foreach (var decodedFaultLogItem in decodedFaultLog.Items)
                {
                    output.WriteLine(decodedFaultLogItem.ToString(faultLogItemFormatter));
                }

                output.WriteLine();
            }
        }

        /// <summary>
        /// With includeHeading true, it first writes the "Logging Started" and "Drive Data Log"
        /// banners, stamped with the current UTC time rather than a time taken from the drive, and
        /// then a Drive Identity banner.
        /// </summary>
        public void OutputDriveIdentityInfo(StreamWriter output, bool includeHeading)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            if (this._driveIdentityInfo == null)
            {
                throw new InvalidOperationException("Cannot execute this method: The drive identity info. has not been supplied. Please supply it using the method SetDriveIdentityInfo(DriveIdentityInfo).");
            }

            if (includeHeading)
            {
                output.WriteLine("================================================================================");
                output.WriteLine($"  Logging Started {DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")} (UTC)");
                output.WriteLine("================================================================================");
                output.WriteLine();
                output.WriteLine();
                output.WriteLine("================================================================================");
                output.WriteLine($"  Drive Data Log recorded on {DateTime.UtcNow.ToString("yyyy-MM-dd")} at {DateTime.UtcNow.ToString("HH:mm:ss")} (UTC)");
                output.WriteLine("================================================================================");
                output.WriteLine();
                output.WriteLine("================================================================================");
                output.WriteLine("  Drive Identity");
                output.WriteLine("================================================================================");
                output.WriteLine();
            }

            // Each component is written only if present; a null one is skipped by the
            // null-conditional call, and the string passed is its label.
            this._driveIdentityInfo.ParameterSet?.OutputValues(output, "Parameter Set");
            this._driveIdentityInfo.ControlSoftware?.OutputValues(output, "DSP Control Software");
            this._driveIdentityInfo.BootLoader?.OutputValues(output, "DSP Bootloader");
            this._driveIdentityInfo.CustomerInterfaceSoftware?.OutputValues(output, "Customer Interface Software");
            this._driveIdentityInfo.ArmBootLoader?.OutputValues(output, "Customer Interface Bootloader");
            this._driveIdentityInfo.PumpCartridge?.OutputValues(output, "Pump Cartridge");
            this._driveIdentityInfo.Motor?.OutputValues(output, "Motor");
            this._driveIdentityInfo.Drive?.OutputValues(output, "Drive");
            this._driveIdentityInfo.PowerPCA?.OutputValues(output, "Power PCA");
            this._driveIdentityInfo.ControlPCA?.OutputValues(output, "Control PCA");
        }

        public void OutputDriveOperationalHistory(StreamWriter output, bool includeHeading)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            if (this._driveOperationalHistory == null)
            {
                throw new InvalidOperationException("Cannot execute this method: The drive operational history has not been supplied. Please supply it using the method SetDriveOperationalHistory(DriveOperationalHistory).");
            }

            if (includeHeading)
            {
                output.WriteLine("================================================================================");
                output.WriteLine("  Drive Operational History");
                output.WriteLine("================================================================================");
                output.WriteLine();
            }

            // Each line shows the raw value in hex and then in readable form. A 32-bit seconds
            // count uses X8 and DecodeTime, so 90061 prints as "00015FCD 1 days 01:01:01".
            output.WriteLine($"Run Seconds            : {this._driveOperationalHistory.RunSeconds:X8} {DecodeTime(this._driveOperationalHistory.RunSeconds)}");
            output.WriteLine($"Powered Seconds        : {this._driveOperationalHistory.PoweredSeconds:X8} {DecodeTime(this._driveOperationalHistory.PoweredSeconds)}");
            // A 16-bit count becomes four hex digits right-aligned in eight characters, so its
            // decimal value starts in the same column as the X8 lines; 300 prints as "    012C
            // 300".
            output.WriteLine($"Fault Total Count      : {this._driveOperationalHistory.FaultTotalCount.ToString("X4"),8} {this._driveOperationalHistory.FaultTotalCount}");
            output.WriteLine($"Fault Count            : {this._driveOperationalHistory.FaultCount.ToString("X4"), 8} {this._driveOperationalHistory.FaultCount}");
            output.WriteLine($"Life Remaining         : {this._driveOperationalHistory.LifeRemainingSeconds:X8} {DecodeTime(this._driveOperationalHistory.LifeRemainingSeconds)}");
        }

        /// <summary>
        /// Same null checks and line layout as the drive history, applied to the pump section.
        /// </summary>
        public void OutputPumpOperationalHistory(StreamWriter output, bool includeHeading)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            if (this._pumpOperationalHistory == null)
            {
                throw new InvalidOperationException("Cannot execute this method: The pump operational history has not been supplied. Please supply it using the method SetPumpOperationalHistory(PumpOperationalHistory).");
            }

            if (includeHeading)
            {
                output.WriteLine("================================================================================");
                output.WriteLine("  Pump Operational History");
                output.WriteLine("================================================================================");
                output.WriteLine();
            }

            output.WriteLine($"Pump Run Seconds       : {this._pumpOperationalHistory.RunSeconds:X8} {DecodeTime(this._pumpOperationalHistory.RunSeconds)}");
            // Start/stop counters use the padded four-digit hex form, while the run-second values
            // use X8 with DecodeTime.
            output.WriteLine($"Pump Start/Stop Cycles : {this._pumpOperationalHistory.StartStopCycles.ToString("X4"),8} {this._pumpOperationalHistory.StartStopCycles}");
            output.WriteLine($"Pump Start/Stop Remain : {this._pumpOperationalHistory.StartStopCyclesRemaining.ToString("X4"),8} {this._pumpOperationalHistory.StartStopCyclesRemaining}");
            output.WriteLine($"Pump Run Sec Remaining : {this._pumpOperationalHistory.RunSecondsRemaining:X8} {DecodeTime(this._pumpOperationalHistory.RunSecondsRemaining)}");
            output.WriteLine($"Run Sec Since Major Svc: {this._pumpOperationalHistory.RunSecondsSinceLastMajorService:X8} {DecodeTime(this._pumpOperationalHistory.RunSecondsSinceLastMajorService)}");
            output.WriteLine($"Run Sec To Major Svc   : {this._pumpOperationalHistory.RunSecondsToNextMajorService:X8} {DecodeTime(this._pumpOperationalHistory.RunSecondsToNextMajorService)}");
            output.WriteLine($"Run Sec Since Minor Svc: {this._pumpOperationalHistory.RunSecondsSinceLastMinorService:X8} {DecodeTime(this._pumpOperationalHistory.RunSecondsSinceLastMinorService)}");
            output.WriteLine($"Run Sec To Minor Svc   : {this._pumpOperationalHistory.RunSecondsToNextMinorService:X8} {DecodeTime(this._pumpOperationalHistory.RunSecondsToNextMinorService)}");
        }

        /// <summary>
        /// Writes only the banner for the entries section; the entries themselves are written by
        /// the caller.
        /// </summary>
        public void OutputFaultLogEntriesHeading(StreamWriter output)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            output.WriteLine("================================================================================");
            output.WriteLine("  Fault Log Entries");
            output.WriteLine("================================================================================");
            output.WriteLine();
        }

        public void OutputFaultLogEntryHeading(StreamWriter output, int entryNo)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }

            // The number is not padded, so the banner grows by one character per extra digit.
            output.WriteLine($"================================= Entry No: {entryNo} =================================");
            output.WriteLine();
        }

        /// <summary>
        /// Splits a seconds count by successive division with remainder. For 90061: secs = 1 and
        /// 1501 minutes remain, mins = 1 and 25 hours remain, hrs = 1 and days = 1, giving "1 days
        /// 01:01:01". Days are neither capped nor padded.
        /// </summary>
        private static string DecodeTime(uint time)
        {
            var secs = time % 60;
            time /= 60;
            var mins = time % 60;
            time /= 60;
            var hrs = time % 24;
            time /= 24;
            var days = time;
            return $"{days:d} days {hrs:00}:{mins:00}:{secs:00}";
        }

        /// <summary>
        /// The same arithmetic for int inputs. Because the C# remainder keeps the dividend's sign,
        /// the hour, minute and second parts stay in range only for non-negative values.
        /// </summary>
        private static string DecodeTime(int time)
        {
            var secs = time % 60;
            time /= 60;
            var mins = time % 60;
            time /= 60;
            var hrs = time % 24;
            time /= 24;
            var days = time;
            return $"{days:d} days {hrs:00}:{mins:00}:{secs:00}";
        }
    }
}
