/*
 * Wires the comms settings as the program's container does and sets address, baud rate and search
 * range through ModbusCommsSettingsAdapter. It checks that the values reach the broker, the
 * adapter's getters and the driver, and that the User settings entry is saved. A PumpLine without
 * a pump gives the controller a port to open at 19200 before any setting changes.
 * CommsSettings.json is read first and written back in finally, because SerializeCommsData
 * rewrites it.
 */
using System.IO;
using System.Linq;
using ConfigurationSettings;
using ConnectionManager;
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters.CommsDeviceSettings;
using ModbusFramework;
using SerialDeviceInterfaces;
using SystemLogger;
using Xunit;

namespace Tests.Jobs
{
    public class ModbusCommsSettingsTests
    {
        [Fact]
        public void AddressBaudRateAndRangeAreApplied_AndTheUserEntryIsSaved()
        {
            const string file = "CommsSettings.json";
            var shipped = File.ReadAllText(file);
            try
            {
                // The container shares one comms driver between the framework controller and the
                // settings gateway.
                var logger = new SystemLogWrapper();
                var config = Configuration.Create(logger);
                var driver = ModbusStack.CreateDriver();
                var controller = new ModbusFrameworkController(driver);
                var settingsModel = new CommsSettingsDataConfigModel(new ExternalConfigFileReader(), logger);
                var broker = new DeviceConnectionBroker(config, new AvailableDevices(), new SelronexPumpGateway(config, controller, new PumpRequestHelper(), logger),
                    logger, settingsModel);
                var adapter = new ModbusCommsSettingsAdapter(new ModbusCommsSettingsInteractor(new ModbusCommsSettingsGateway(driver, broker)), settingsModel);
                using var line = new PumpLine(withPump: false);
                // 19200 is the starting rate; SetBaudRate below must change the open port to 9600,
                // which GetCommsBaudRate then reads.
                Assert.True(controller.Connect(line.Port, 19200, 8, LinkParity.None, LinkStopBits.One, 1));

                adapter.SetDeviceAddress(line.Port, 3);
                adapter.SetBaudRate(line.Port, 9600);
                adapter.SetMinDeviceAddress(2);
                adapter.SetMaxDeviceAddress(4);

                // The broker's defaults and search range must hold exactly what the adapter's four
                // setters gave.
                Assert.Equal(((ushort)3, 9600u, (ushort)2, (ushort)4), (broker.DefaultDeviceAddress, broker.DefaultConnectionSpeed, broker.MinSearchDeviceAddress, broker.MaxSearchDeviceAddress));
                Assert.Equal(((ushort)3, 9600u, (ushort)2, (ushort)4), (adapter.GetDeviceAddress(line.Port), adapter.GetBaudRate(line.Port), adapter.GetMinDeviceAddress(), adapter.GetMaxDeviceAddress()));
                Assert.Equal(9600, driver.GetCommsBaudRate(line.Port));

                // The settings view writes its values into the model's User entry, then saves it.
                var user = adapter.GetCommsSettingsConfigModel().CommsSettingsDataInfo.CommsSettings.Single(x => x.SettingType == "User").SettingsData;
                (user.DeviceID, user.BaudRate, user.MinDeviceID, user.MaxDeviceID) = (3, 9600, 2, 4);
                adapter.SerializeCommsData(user);

                // A new model reads the file again, so these values come from disk and not from
                // the model in memory.
                var saved = new CommsSettingsDataConfigModel(new ExternalConfigFileReader(), logger).CommsSettingsDataInfo.CommsSettings;
                var savedUser = saved.Single(x => x.SettingType == "User").SettingsData;
                Assert.Equal(((ushort)3, 9600u, (ushort)2, (ushort)4), (savedUser.DeviceID, savedUser.BaudRate, savedUser.MinDeviceID, savedUser.MaxDeviceID));
                // Saving the User entry leaves the Default entry's 19200 baud unchanged.
                Assert.Equal(19200u, saved.Single(x => x.SettingType == "Default").SettingsData.BaudRate);
                controller.Close();
            }
            finally
            {
                // Puts the shipped file back even when an assert fails.
                File.WriteAllText(file, shipped);
            }
        }
    }
}
