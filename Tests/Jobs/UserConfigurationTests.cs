/*
 * Checks the user configuration job as a round trip. When the pump is activated, the adapter reads
 * its eight settings into the display as texts. WriteConfig sends the edited rows and ReadConfig
 * shows the new values. GetDefaults fetches the defaults, which are then written back and read
 * again. The display keeps only the last text for each title in concurrent dictionaries, because
 * the adapter calls it from other threads, and the test waits on it with Until.True.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Access;
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters;
using InterfaceAdapters.Converters;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.UserConfiguration;
using nST2.FrameworksAndDrivers;
using SolmeTor;
using Xunit;

namespace Tests.Jobs
{
    public class UserConfigurationTests
    {
        /// <summary>
        /// The last value shown for each title, and the defaults.
        /// </summary>
        private class ConfigDisplay : IUserConfigurationDisplay
        {
            /// <summary>
            /// The values are keyed by item name, so a later update replaces the earlier text for
            /// that title.
            /// </summary>
            public ConcurrentDictionary<string, string> Values { get; } = new ConcurrentDictionary<string, string>();

            public ConcurrentDictionary<string, string> Defaults { get; } = new ConcurrentDictionary<string, string>();

            /// <summary>
            /// Returns false both when the title was never shown and when it shows a different
            /// text.
            /// </summary>
            public bool Shows(string title, string value) => Values.TryGetValue(title, out var shown) && shown == value;

            public void UserConfigDataAvailable(int itemIndex, string itemName, string value, IEnumerable<string> valueRange) => Values[itemName] = value;
            public void AddDataParameterDisplayData(ParameterDisplayData displayData) { }
            public void AddDefaultParameterValue(string name, string value) => Defaults[name] = value;
            /// <summary>
            /// Clearing on removal means a re-read must show each title again before Shows can
            /// match it.
            /// </summary>
            public void RemoveDisplayParameters() => Values.Clear();
        }

        [Fact]
        public void TheSettingsAreReadOnConnection_ChangedOnesAreWritten_AndTheDefaultsReadAndWritten()
        {
            using var monitored = new MonitoredPump();
            var pump = monitored.Pump;
            var fullScaleValues = monitored.FullScaleValues;
            // The accessor gets the monitored pump's shared full scale values through the
            // converter, and the power limit text in watts depends on them.
            var gateway = new UserConfigurationGateway(new UserConfigurationAccessor(pump.Controller, new FullScaleValuesConverter(fullScaleValues), pump.Logger),
                pump.Config, pump.Logger);
            var adapter = new UserConfigurationAdapter(new UserConfigurationDataConverter(pump.Config), new UserConfigurationInteractor(gateway, monitored.MonitorGateway),
                pump.Config, pump.Broker, new FilePathLocator(), new AccessControl(), pump.Logger);
            var display = new ConfigDisplay();
            adapter.AddPresenter(display);

            pump.Activate();

            // Speeds are shown as percentages of the 1500 Hz design speed.
            Assert.True(Until.True(() => display.Values.Count == 8), string.Join(", ", display.Values));
            Assert.Equal("70 %", display.Values["Standby Speed"]);
            Assert.Equal("Enabled", display.Values["Electronic Braking"]);
            Assert.Equal("Vent on stop", display.Values["Vent Option 1"]);

            // Each row carries an index, a title, the current text and the selected text. The vent
            // row's selection equals its current text, so it is sent unchanged beside three real
            // changes.
            adapter.WriteConfig(new[]
            {
                new ParameterDisplayData(1, "Standby Speed", "70 %") { SelectedValue = "60 %" },
                new ParameterDisplayData(5, "Electronic Braking", "Enabled") { SelectedValue = "Disabled" },
                new ParameterDisplayData(6, "Vent Option 1", "Vent on stop") { SelectedValue = "Vent on stop" },
                new ParameterDisplayData(4, "Ramp Timer", "8 min") { SelectedValue = "20 min" }
            });
            // The reread waits until the full scale values are known, because the power limit is
            // shown against them.
            Assert.True(Until.True(() => fullScaleValues.FullScaleValues != null));
            adapter.ReadConfig();
            Assert.True(Until.True(() => display.Shows("Standby Speed", "60 %") && display.Shows("Electronic Braking", "Disabled") && display.Shows("Ramp Timer", "20 min")),
                string.Join(", ", display.Values));
            // The power limit in watts of the pump's 1600 W full scale.
            Assert.True(Until.True(() => display.Shows("Power Limit", "160 W")), display.Values["Power Limit"]);

            // The screen applies the defaults once every row has one, as texts its rows offer.
            adapter.GetDefaults();
            // One default is expected for each of the eight settings.
            Assert.True(Until.True(() => display.Defaults.Count == 8), string.Join(", ", display.Defaults));
            Assert.Equal(("Enabled", "8 min", "70 %", "200 W"),
                (display.Defaults["Electronic Braking"], display.Defaults["Ramp Timer"], display.Defaults["Standby Speed"], display.Defaults["Power Limit"]));
            // Builds one row per default, with the shown value as its current text and the default
            // as the selection. The Values lookup throws if a default's title was never shown.
            adapter.WriteConfig(display.Defaults.Select(x => new ParameterDisplayData(0, x.Key, display.Values[x.Key]) { SelectedValue = x.Value }).ToList());
            adapter.ReadConfig();
            // Every default must now be the shown value of its title.
            Assert.True(Until.True(() => display.Defaults.All(x => display.Shows(x.Key, x.Value))), string.Join(", ", display.Values));
        }
    }
}
