/*
 * Runs a data capture on a MonitoredPump through DataCaptureInteractor and checks the CSV file it
 * writes. SetupDataCapture takes the parameter selection before StartDataCapture, which takes the
 * destination, the record flag and a handler that receives each captured item. The first test
 * waits for three items, closes the capture and reads the file. The second gives a path in a
 * missing folder and expects the start to throw.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using CoreComponents.DomainEntities;
using CoreComponents.UseCaseInteractors;
using DeviceDataModel;
using InterfaceAdapters;
using InterfaceAdapters.DeviceInterfaces;
using InterfaceAdapters.Presenters;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// The capture job below its adapter, whose device handler reaches for the WPF dispatcher:
    /// the interactor gets the settings the adapter builds.
    /// </summary>
    public class DataCaptureTests
    {
        private static DataCaptureInteractor Join(MonitoredPump pump) =>
            new DataCaptureInteractor(new DataCaptureGateway(pump.MonitorGateway, pump.Pump.Config), new DataRecorderGateway(new DataCaptureRecorder()), pump.Pump.Broker);

        /// <summary>
        /// Two of the logging parameters the display configuration offers, logged every second.
        /// </summary>
        private static DataCaptureSettings Selection() => new DataCaptureSettings
        {
            Filter = new DataCaptureFilter
            {
                ParamsToCapture = new IDataCaptureSelectedParameter[]
                {
                    new DataCaptureDisplayData { Title = "Motor Speed", Parameter = "motor_frequency", Interval = TimeSpan.FromSeconds(1), Log = true },
                    new DataCaptureDisplayData { Title = "Link Current", Parameter = "link_current", Interval = TimeSpan.FromSeconds(1), Log = true }
                }
            }
        };

        [Fact]
        public void TheCaptureFileHoldsAHeaderAndALineOfThePumpsValuesPerSecond()
        {
            using var pump = new MonitoredPump();
            var interactor = Join(pump);
            pump.Pump.Activate();
            var file = Path.GetTempFileName();
            var captured = new BlockingCollection<DataCaptureItem>();

            interactor.SetupDataCapture(Selection());
            interactor.StartDataCapture(new DataCaptureSettings { DataCaptureDestination = file, RecordData = true, CaptureDataHandler = captured.Add });
            // The file's contents are the failure message, so a timeout shows what had been
            // written.
            Assert.True(Until.True(() => captured.Count >= 3), File.ReadAllText(file));
            // The capture is closed before the file is read back.
            interactor.Close();

            // The stand-in holds 30720 of a 1600 Hz full scale and 4096 of 20 A.
            var lines = File.ReadAllLines(file);
            // The header is Time followed by each selected Title, in selection order.
            Assert.Equal("Time,Motor Speed,Link Current", lines[0]);
            Assert.True(lines.Length >= 4);
            // Every data line must end with the same two values, 1500 and 2.5, so no line may
            // carry a different reading.
            Assert.All(lines.Skip(1), line => Assert.EndsWith(",1500,2.5", line));
            // The first column must parse as a time within 30 seconds of now, so it is a clock
            // time from this run.
            Assert.True(DateTime.TryParse(lines[1].Split(',')[0], out var time) && (DateTime.Now - time).TotalSeconds < 30, lines[1]);
        }

        [Fact]
        public void ACaptureFileThatCannotBeMade_FailsTheStart()
        {
            using var pump = new MonitoredPump();
            var interactor = Join(pump);
            pump.Pump.Activate();
            interactor.SetupDataCapture(Selection());

            Assert.Throws<DirectoryNotFoundException>(() => interactor.StartDataCapture(new DataCaptureSettings
            {
                DataCaptureDestination = Path.Combine(Path.GetTempPath(), "nst2-missing-" + Guid.NewGuid().ToString("N"), "capture.csv"),
                RecordData = true
            }));
            // Close still runs after the failed start.
            interactor.Close();
        }
    }
}
