/*
 * Runs a fault log read for a display and turns the results into report text. StartReadProcess and
 * IdentifyClient send a ReadIdentityAndHistory request whose handler, PumpIdentified, fills
 * Display with identity, drive and pump history and scaling factors, and then requests log
 * enumeration. Each entry arrives at FaultLogEntryExtracted, which appends four InverterLogEntry
 * rows to Display.LogEntries and rebuilds the whole report; a null entry marks the end. Display
 * must be set before any callback arrives. The report builders take identity, history and scaling
 * from whatever PumpIdentified last stored there.
 */
namespace InterfaceAdapters.FaultLog
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using CoreComponents.DomainEntities;
    using CoreComponents.UseCaseInteractors;
    using DeviceDataModel.FaultLog;
    using ExtensionMethods;
    using Presenters;
    using FaultLogEntry = CoreComponents.DomainEntities.FaultLogEntry;
    using DriveIdentityInfo = DeviceDataModel.Identity.DriveIdentityInfo;
    using DriveIdentityInfoItem = DeviceDataModel.Identity.DriveIdentityInfoItem;

    public class ReadFaultLogAdapter : IReadFaultLogAdapter
    {
        /// <summary>
        /// The request methods call ReadRequestHandler directly. While it is null, from this
        /// default or the property, they throw NullReferenceException.
        /// </summary>
        public ReadFaultLogAdapter(IReadFaultLogInteractor readRequestHandler = null)
        {
            ReadRequestHandler = readRequestHandler;
        }

        public IFaultLogDisplay Display { get; set; }

        public IReadFaultLogInteractor ReadRequestHandler { get; set; }

        public ISaveFaultLogAdapter SaveFaultLogAdapter { get; set; } = new SaveFaultLogAdapter(null, null);

        public void StartReadProcess()
        {
            ReadFaultLogParameters requestData = new ReadFaultLogParameters(FaultLogRequestType.ReadIdentityAndHistory, PumpIdentified);

            ReadRequestHandler.HandleRequest(requestData);
        }

        public void StopReadProcess()
        {
            ReadRequestHandler.HandleRequest(new ReadFaultLogParameters(FaultLogRequestType.ReadFaultLog));
        }

        public void IdentifyClient()
        {
            // Same request type as StartReadProcess; only the handler differs. ClientIdentified
            // forwards to PumpIdentified, so both paths end in the same display update and
            // enumeration.
            ReadFaultLogParameters requestData = new ReadFaultLogParameters(FaultLogRequestType.ReadIdentityAndHistory, ClientIdentified);

            ReadRequestHandler.HandleRequest(requestData);
        }

        public void EnumerateLogEntries()
        {
            ReadRequestHandler.HandleRequest(new ReadFaultLogParameters(FaultLogRequestType.EnumerateLog, FaultLogEntryExtracted));
        }

        public void ClientIdentified(PumpIdData id, PumpHistory pump, DriveHistory drive, CoreComponents.DomainEntities.FullScaleValues fullScaleValues)
        {
            PumpIdentified(id, pump, drive, fullScaleValues);
        }

        public void PumpIdentified(PumpIdData id, PumpHistory pump, DriveHistory drive, CoreComponents.DomainEntities.FullScaleValues fullScaleValues)
        {
            // Any null sub-identifier, which the converter preserves, throws
            // NullReferenceException here before Display is updated. Software items pass Date and
            // hardware items pass SerialNumber as the fourth value, and ReadPumpSerialNumber
            // depends on the pump cartridge item holding SerialNumber.
            Display.Identity = new DriveIdentityInfo
            {
                BootLoader = new DriveIdentityInfoItem(id.Bootloader.Name, id.Bootloader.Description, id.Bootloader.DrawingNumber, id.Bootloader.Date),
                ControlPCA = new DriveIdentityInfoItem(id.ControlPca.Name, id.ControlPca.Description, id.ControlPca.DrawingNumber, id.ControlPca.SerialNumber),
                ControlSoftware = new DriveIdentityInfoItem(id.ControlSoftware.Name, id.ControlSoftware.Description, id.ControlSoftware.DrawingNumber, id.ControlSoftware.Date),
                Drive = new DriveIdentityInfoItem(id.Drive.Name, id.Drive.Description, id.Drive.DrawingNumber, id.Drive.SerialNumber),
                Motor = new DriveIdentityInfoItem(id.Motor.Name, id.Motor.Description, id.Motor.DrawingNumber, id.Motor.SerialNumber),
                ParameterSet = new DriveIdentityInfoItem(id.ParameterSet.Name, id.ParameterSet.Description, id.ParameterSet.DrawingNumber, id.ParameterSet.Date),
                PowerPCA = new DriveIdentityInfoItem(id.PowerPca.Name, id.PowerPca.Description, id.PowerPca.DrawingNumber, id.PowerPca.SerialNumber),
                PumpCartridge = new DriveIdentityInfoItem(id.Pump.Name, id.Pump.Description, id.Pump.DrawingNumber, id.Pump.SerialNumber)
            };

            Display.DriveHistory = new DeviceDataModel.History.DriveOperationalHistory
            {
                FaultCount = drive.FaultCount,
                FaultTotalCount = drive.FaultTotalCount,
                LifeRemainingSeconds = drive.LifeRemaining,
                PoweredSeconds = drive.PoweredSeconds,
                RunSeconds = drive.RunSeconds
            };

            Display.PumpHistory = new DeviceDataModel.History.PumpOperationalHistory
            {
                RunSeconds = pump.RunSeconds,
                RunSecondsRemaining = pump.RunSecondsRemaining,
                RunSecondsSinceLastMajorService = pump.SecsSinceMajSvc,
                RunSecondsSinceLastMinorService = pump.SecsSinceMinSvc,
                RunSecondsToNextMajorService = pump.SecsToMajSvc,
                RunSecondsToNextMinorService = pump.SecsToMinSvc,
                StartStopCycles = (ushort)pump.StartStopCycles,
                StartStopCyclesRemaining = (ushort)pump.StartStopRemain              
            };

            // Only five scale types reach the parser. Acceleration, Power and Speed values are not
            // used here.
            Display.Fsv = new InverterFaultLogScalingFactors
            {
                AnalogueFsv = (int)fullScaleValues.Value(CoreComponents.DomainEntities.FullScaleValues.ScaleType.AnalogSignal),
                CurrentFsv = (int)fullScaleValues.Value(CoreComponents.DomainEntities.FullScaleValues.ScaleType.Current),
                FrequencyFsv = (int)fullScaleValues.Value(CoreComponents.DomainEntities.FullScaleValues.ScaleType.Frequency),
                TemperatureFsv = (int)fullScaleValues.Value(CoreComponents.DomainEntities.FullScaleValues.ScaleType.Temperature),
                VoltageFsv = (int)fullScaleValues.Value(CoreComponents.DomainEntities.FullScaleValues.ScaleType.Voltage)             
            };

            // Enumeration is requested only here. Entries therefore arrive after Display holds the
            // identity, history and scaling the report builders read.
            EnumerateLogEntries();
        }

        public string ReadPumpSerialNumber()
        {
            // Meaningful only after PumpIdentified has set Display.Identity; before that Identity
            // is whatever Display starts with.
            return Display.Identity.PumpCartridge.SerialNumberOrDate;
        }

        public void FaultLogEntryExtracted(FaultLogEntry entry)
        {
            // Null is the end-of-log signal: reading is marked finished and saving is enabled,
            // with no rows added.
            if (entry == null)
            {
                Display.Running = false;
                Display.CanSave = true;
            }
            else
            {
                // Each entry is spread over four rows, all keyed by the same Index, each holding
                // eight values after the key. Counters such as RunSeconds are split by High() and
                // Low() into two values. The last row is padded with 0 to fill its eighth slot.
                Display.LogEntries.AddRange(new[]
                {
                    new InverterLogEntry((int)entry.Index, entry.Index, entry.RunSeconds.High(), entry.RunSeconds.Low(), entry.PoweredSeconds.High(),
                    entry.PoweredSeconds.Low(), entry.StartStopCount, entry.SystemStatus01, entry.SystemStatus02),

                    new InverterLogEntry((int)entry.Index, entry.Warning,
                    entry.LatchedFault, entry.Fault, entry.FaultTotalCount, entry.ElapsedSeconds.High(),
                    entry.ElapsedSeconds.Low(), entry.Diagnostic, entry.Reserved01),

                    new InverterLogEntry((int)entry.Index, entry.SpeedReference, entry.RotorSpeed,
                    entry.LinkCurrent, entry.LinkVoltage, entry.LinkPower, entry.MotorTemp,
                    entry.SinkTemp, entry.ControllerTemp),

                    new InverterLogEntry((int)entry.Index, entry.VccSupply, entry.SampledRotorSpeed, entry.RotorAngle,
                    entry.Flux, entry.PhaseACurrent, entry.PhaseBCurrent, entry.Reserved02, 0)
                });

                Display.CurrentEntry = entry.Count.ToString();
            }

            // The null end marker is added to FaultLogEntries too, so the list ends with a null.
            Display.FaultLogEntries.Add(entry);

            // The report is rebuilt from every row read so far on each call, so its cost grows
            // with the number of entries.
            Display.Report = BuildFaultLogReport();
        }

        public void Cancel()
        {
            ReadRequestHandler.Cancel();
        }

        /// <summary>
        /// Turns the accumulated rows into per-entry text fragments, numbered from 1 in the order
        /// of the groups.
        /// </summary>
        public ObservableCollection<FaultLogEntryDisplay> SplitFaultLogReport(List<InverterLogEntry> logEntries)
        {
            // Four matches the number of rows FaultLogEntryExtracted adds for each entry.
            IEnumerable<List<InverterLogEntry>> listOfLogEntryFaults = logEntries.SplitList(4);
            var retFaultLogItems = new ObservableCollection<FaultLogEntryDisplay>();
            var index = 1;

            try
            {
                foreach (List<InverterLogEntry> entry in listOfLogEntryFaults)
                {
                    List<string> faultLogReport = BuildFaultLogReport(entry).ToList();

                    // Marks the last line of the report preamble. Everything after it is kept as
                    // the entry's information.
                    int firstIndex = faultLogReport.FindIndex(x => x.Contains("Entry No: 0"));
                    int lastIndex = faultLogReport.Count - 1 - firstIndex;

                    List<string> information = faultLogReport.GetRange(firstIndex + 1, lastIndex);
                    FaultLogEntryDisplay faultLogDisplayItem = new FaultLogEntryDisplay
                    {
                        Index = index.ToString(),
                        FaultInformation = information
                    };

                    retFaultLogItems.Add(faultLogDisplayItem);
                    index++;
                }
            }
            catch
            {
                // Any failure inside the loop, whether from grouping, parsing or range extraction,
                // surfaces only as this exception; the original exception is discarded.
                throw new VestDisplayException("problem parsing faults read from pump");
            }

            return retFaultLogItems;
        }

        /// <summary>
        /// Identical to the overload below except for its input. This one reports a single group of
        /// rows; the other reports all of Display.LogEntries.
        /// </summary>
        private string[] BuildFaultLogReport(List<InverterLogEntry> entry)
        {
            InverterFaultLogParser parser = new InverterFaultLogParser(entry, Display.Fsv);
            parser.SetDriveIdentityInfo(Display.Identity);

            parser.SetDriveOperationalHistory(Display.DriveHistory);
            parser.SetPumpOperationalHistory(Display.PumpHistory);

            var fmt = (DecodedFaultLogItemFormatter)DecodedFaultLogItem.DefaultFormatter.Clone();
            fmt.UShortFormat = "{0}";

            List<string> retVal;
            // 4000 is only the initial capacity; the stream grows as the parser writes.
            using (MemoryStream ms = new MemoryStream(4000))
            {
                var sw = new StreamWriter(ms);

                parser.OutputDefaultFaultLogReport(sw, fmt);

                // Flush pushes the writer's buffered text into the stream, and rewinding lets the
                // reader start from the first line. Without both steps the reader would see
                // missing or no text.
                sw.Flush();
                ms.Position = 0;

                retVal = new List<string>();

                // StreamWriter and StreamReader both default to UTF-8, so the text reads back as
                // written. Disposing the MemoryStream at the end of the using block ends both.
                var reader = new StreamReader(ms);

                while (!reader.EndOfStream)
                {
                    retVal.Add(reader.ReadLine());
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Reports the whole log read so far. It is called after each entry to refresh
        /// Display.Report.
        /// </summary>
        private string[] BuildFaultLogReport()
        {
            InverterFaultLogParser parser = new InverterFaultLogParser(Display.LogEntries, Display.Fsv);
            parser.SetDriveIdentityInfo(Display.Identity);

            parser.SetDriveOperationalHistory(Display.DriveHistory);
            parser.SetPumpOperationalHistory(Display.PumpHistory);

            var fmt = (DecodedFaultLogItemFormatter)DecodedFaultLogItem.DefaultFormatter.Clone();
            fmt.UShortFormat = "{0}";

            List<string> retVal;
            using (MemoryStream ms = new MemoryStream(4000))
            {
                var sw = new StreamWriter(ms);

                parser.OutputDefaultFaultLogReport(sw, fmt);

                sw.Flush();
                ms.Position = 0;

                retVal = new List<string>();

                var reader = new StreamReader(ms);

                while (!reader.EndOfStream)
                {
                    retVal.Add(reader.ReadLine());
                }
            }

            return retVal.ToArray();
        }
    }
}
