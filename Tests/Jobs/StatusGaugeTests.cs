/*
 * Checks the status gauge job. The adapter is started the way the gauge view model starts it, then
 * the pump is activated. The test waits until the display shows the live motor speed and link
 * current with their labels, ranges, intervals and limits. The gauge gateway uses the monitored
 * pump's shared full scale values and cache. The adapter writes the display's properties from its
 * own thread, which is why every value check is a wait.
 */
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters.KeyParamDisplay;
using InterfaceAdapters.Presenters;
using Xunit;

namespace Tests.Jobs
{
    public class StatusGaugeTests
    {
        /// <summary>
        /// Holds seven gauges, each with a visibility, label, value, interval, maximum range and
        /// limit. Only gauges 1 and 4 are checked. The others are written by the adapter but
        /// ignored.
        /// </summary>
        private sealed class GaugeDisplay : IStatusGaugeDisplay
        {
            public string Gauge1Visibility { get; set; }
            public string Gauge2Visibility { get; set; }
            public string Gauge3Visibility { get; set; }
            public string Gauge4Visibility { get; set; }
            public string Gauge5Visibility { get; set; }
            public string Gauge6Visibility { get; set; }
            public string Gauge7Visibility { get; set; }
            public string SmallGaugesVisibility { get; set; }
            public string MediumGaugesVisibility { get; set; }
            public string Gauge1Label { get; set; }
            public string Gauge2Label { get; set; }
            public string Gauge3Label { get; set; }
            public string Gauge4Label { get; set; }
            public string Gauge5Label { get; set; }
            public string Gauge6Label { get; set; }
            public string Gauge7Label { get; set; }
            public string Gauge1Value { get; set; }
            public string Gauge2Value { get; set; }
            public string Gauge3Value { get; set; }
            public string Gauge4Value { get; set; }
            public string Gauge5Value { get; set; }
            public string Gauge6Value { get; set; }
            public string Gauge7Value { get; set; }
            public ushort Gauge1Interval { get; set; }
            public ushort Gauge2Interval { get; set; }
            public ushort Gauge3Interval { get; set; }
            public ushort Gauge4Interval { get; set; }
            public ushort Gauge5Interval { get; set; }
            public ushort Gauge6Interval { get; set; }
            public ushort Gauge7Interval { get; set; }
            public int Gauge1MaxRange { get; set; }
            public int Gauge2MaxRange { get; set; }
            public int Gauge3MaxRange { get; set; }
            public int Gauge4MaxRange { get; set; }
            public int Gauge5MaxRange { get; set; }
            public int Gauge6MaxRange { get; set; }
            public int Gauge7MaxRange { get; set; }
            public int Gauge1Limit { get; set; }
            public int Gauge2Limit { get; set; }
            public int Gauge3Limit { get; set; }
            public int Gauge4Limit { get; set; }
            public int Gauge5Limit { get; set; }
            public int Gauge6Limit { get; set; }
            public int Gauge7Limit { get; set; }
        }

        [Fact]
        public void TheGaugesShowThePumpsLiveValues_AndTheLimitsReadFromIt()
        {
            using var pump = new MonitoredPump();
            var adapter = new StatusGaugeAdapter(pump.DisplayInteractor, pump.Pump.Config, pump.Pump.Logger,
                new StatusGaugeInteractor(new StatusGaugeGateway(pump.Pump.Controller, pump.Pump.Config, pump.FullScaleValues, pump.Cache, pump.Pump.Logger), pump.Pump.Broker),
                pump.Cache);
            var display = new GaugeDisplay();
            // As the gauge view model starts it.
            adapter.AddPresenter(display);
            // The presenter is added, the settings are loaded, monitoring is started and the
            // gauges are cleared, all before the pump is active. So the first values seen come
            // from the live read.
            adapter.LoadGaugeSettings();
            adapter.StartUpdateMonitoring();
            adapter.ClearGauges(display);

            pump.Pump.Activate();

            // The stand-in turns at 1500 of a 1600 Hz full scale, with a design speed of 1500 Hz
            // (the configured gauge has no limit of its own), and draws 2.5 A of 20 A.
            Assert.True(Until.True(() => display.Gauge1Value == "1500.0" && display.Gauge4Value == "2.5"), $"{display.Gauge1Value} {display.Gauge4Value}");
            // The limit arrives separately from the value, so it has its own wait. It equals the
            // design speed because the gauge has no limit of its own.
            Assert.True(Until.True(() => display.Gauge1Limit == 1500));
            // Gauge 1's range is the 1600 Hz full scale, not the 1500 Hz design speed.
            Assert.Equal(("Motor Speed", 1600, (ushort)320), (display.Gauge1Label, display.Gauge1MaxRange, display.Gauge1Interval));
            // The link current gauge takes the 20 A full scale as its range and has a separate
            // limit of 10.
            Assert.Equal(("Link Current", 20, 10), (display.Gauge4Label, display.Gauge4MaxRange, display.Gauge4Limit));
        }
    }
}
