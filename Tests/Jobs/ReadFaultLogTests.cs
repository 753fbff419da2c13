/*
 * Runs the whole fault log job against a connected pump. The read starts at the adapter and passes
 * down through the interactor, the gateway, the accessor and the data accessor, and the display is
 * filled with the identity, the histories and the decoded entries. The save interactor then writes
 * the joined report text to a file. The adapter writes to the display from its own thread, so the
 * test waits for CanSave before it checks anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrasaNex;
using CoreComponents.UseCaseInteractors;
using DeviceDataModel.FaultLog;
using DeviceDataModel.History;
using DeviceDataModel.Identity;
using InterfaceAdapters.FaultLog;
using Xunit;

namespace Tests.Jobs
{
    public class ReadFaultLogTests
    {
        /// <summary>
        /// What the fault log screen binds to.
        /// </summary>
        private class FaultLogDisplay : IFaultLogDisplay
        {
            public DriveIdentityInfo Identity { get; set; }
            public DriveOperationalHistory DriveHistory { get; set; }
            public PumpOperationalHistory PumpHistory { get; set; }
            public InverterFaultLogScalingFactors Fsv { get; set; }
            /// <summary>
            /// Running starts as true, so the later check that it is false shows that the adapter
            /// cleared it when the read ended.
            /// </summary>
            public bool Running { get; set; } = true;
            public bool CanSave { get; set; }
            public List<InverterLogEntry> LogEntries { get; set; } = new List<InverterLogEntry>();
            public List<CoreComponents.DomainEntities.FaultLogEntry> FaultLogEntries { get; set; } = new List<CoreComponents.DomainEntities.FaultLogEntry>();
            public ICollection<FaultLogEntryDisplay> Faults { get; set; }
            public string CurrentEntry { get; set; }
            public string[] Report { get; set; }
            /// <summary>
            /// Joins the report lines with the platform newline. It fails while Report is still
            /// null, so it is only read after CanSave is set.
            /// </summary>
            public string Text => string.Join(Environment.NewLine, Report);
            public string Directory { get; set; }
        }

        [Fact]
        public void TheLogIsReadAndDecodedIntoAReport_WhichIsSavedAsText()
        {
            using var pump = new ConnectedPump();
            var gateway = new FaultLogGateway(new FaultLogAccessor(new FaultLogDataAccessor(pump.Controller, pump.Broker, pump.Logger)));
            var display = new FaultLogDisplay();
            var adapter = new ReadFaultLogAdapter(new ReadFaultLogInteractor(gateway)) { Display = display };
            pump.Activate();

            adapter.StartReadProcess();

            // The read runs in the background. Nothing on the display is checked until the adapter
            // has marked the report as ready to save.
            Assert.True(Until.True(() => display.CanSave));
            Assert.False(display.Running);
            Assert.Equal(3, display.FaultLogEntries.Count);
            // Three entries with the last one null means two log entries and then the null that
            // ends the enumeration. The two "Entry No: " report lines below match those two
            // entries.
            Assert.Null(display.FaultLogEntries.Last());
            Assert.Equal("X2403001234", adapter.ReadPumpSerialNumber());
            // The identity, the histories and both entries, decoded.
            Assert.Contains("Date/Serial...: X2403001234", display.Report);
            Assert.Contains(display.Report, line => line.StartsWith("Pump Start/Stop Cycles") && line.EndsWith(" 412"));
            Assert.Equal(2, display.Report.Count(line => line.Contains("Entry No: ")));
            Assert.Contains(display.Report, line => line.StartsWith("Fault Reg") && line.EndsWith("OVER-CURRENT"));

            var file = Path.GetTempFileName();
            new SaveFaultLogInteractor(gateway).Save(new SaveFaultLogRequest { Path = file, Text = display.Text });
            // The file must hold exactly the display text, with nothing added before or after it.
            Assert.Equal(display.Text, File.ReadAllText(file));
        }
    }
}
