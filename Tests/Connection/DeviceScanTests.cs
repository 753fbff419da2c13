/*
 * Runs the device scan end to end over a serial line the detector can see. DetectAvailableDevices
 * reports devices through a callback and also returns them. The broker then activates, deactivates
 * and reactivates the found pump by id, telling registered listeners each time. A second test
 * narrows the address range on a line with no pump and expects nothing found.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using ConfigurationSettings;
using ConnectionManager;
using DeviceDataModel;
using SystemLogger;
using Xunit;

namespace Tests.Connection
{
    /// <summary>
    /// The scan job as the program joins it: the detector and the broker share one list of
    /// available devices, and the broker reaches the pump through the Selronex gateway.
    /// </summary>
    public class DeviceScanTests
    {
        /// <summary>
        /// Built anew for each test by the constructor, so no broker state carries over.
        /// </summary>
        private readonly DeviceConnectionBroker _broker;
        private readonly DeviceDetector _detector;

        public DeviceScanTests()
        {
            var logger = new SystemLogWrapper();
            var config = Configuration.Create(logger);
            var availableDevices = new AvailableDevices();
            // The gateway gets its own controller from ModbusStack.
            var gateway = new SelronexPumpGateway(config, ModbusStack.CreateController(), new PumpRequestHelper(), logger);
            _broker = new DeviceConnectionBroker(config, availableDevices, gateway, logger,
                new CommsSettingsDataConfigModel(new ExternalConfigFileReader(), logger));
            // The detector receives the broker, which is how found devices reach it.
            _detector = new DeviceDetector(config, availableDevices, _broker, logger);
        }

        [Fact]
        public async Task TheScanFindsThePumpOnTheDetectedPort_AndTheBrokerActivatesAndDeactivatesIt()
        {
            using var visible = new VisibleSerialPort();
            // The pump line opens on the port VisibleSerialPort exposes, so the detector's port
            // search finds it.
            using var line = new PumpLine(port: VisibleSerialPort.Port);
            var listed = new BlockingCollection<DeviceData>();

            // Callback items are collected to check that the device is listed as well as returned.
            var found = await _detector.DetectAvailableDevices(devices => { foreach (var device in devices) listed.Add(device); });

            var pump = Assert.Single(found);
            Assert.Equal(VisibleSerialPort.Port, pump.Channel);
            Assert.Equal("nEXT P2", pump.Name);
            Assert.False(pump.InBootloader);
            Assert.True(listed.TryTake(out var shown, 5000));
            Assert.Equal(pump.DeviceId, shown.DeviceId);

            var told = new BlockingCollection<DeviceData>();
            // A null notification, meaning no active device, is turned into a blank DeviceData so
            // it fits the collection; hence DeviceId 0 after deactivation.
            _broker.RegisterForActiveDeviceNotification(device => told.Add(device ?? new DeviceData()));
            var active = await _broker.ActivateDevice(pump.DeviceId);
            Assert.Equal(pump.DeviceId, active.DeviceId);
            Assert.Same(active, _broker.ActiveDevice);
            Assert.True(told.TryTake(out var notified, 5000));
            Assert.Equal(pump.DeviceId, notified.DeviceId);

            _broker.DeactivateActiveDevice();
            Assert.Null(_broker.ActiveDevice);
            Assert.True(told.TryTake(out notified, 5000));
            Assert.Equal(0u, notified.DeviceId);

            Assert.NotNull(await _broker.ActivateDevice(pump.DeviceId));
            // An unknown id yields null, and the test expects no active device afterwards even
            // though the pump was active.
            Assert.Null(await _broker.ActivateDevice(pump.DeviceId + 100));
            Assert.Null(_broker.ActiveDevice);
        }

        [Fact]
        public async Task APortWithNothingOnItYieldsNoDevice()
        {
            using var visible = new VisibleSerialPort();
            using var line = new PumpLine(withPump: false, port: VisibleSerialPort.Port);
            // Setting min and max to the default address limits the scan to one address, keeping
            // the no-reply search short.
            _broker.MinSearchDeviceAddress = _broker.MaxSearchDeviceAddress = _broker.DefaultDeviceAddress;

            var found = await _detector.DetectAvailableDevices(devices => { });

            Assert.Empty(found);
        }
    }
}
