using System;
using System.Threading;
using ConfigurationSettings;
using ConnectionManager;
using DeviceDataModel;
using ModbusFramework;
using SystemLogger;

namespace Tests
{
    /// <summary>
    /// The pump stand-in on a serial line, identified by the Selronex gateway and ready to be made
    /// the active device by the connection broker, as the program does it.
    /// </summary>
    public sealed class ConnectedPump : IDisposable
    {
        public PumpLine Line { get; } = new PumpLine();
        public SystemLogWrapper Logger { get; } = new SystemLogWrapper();
        public AppSettingsConfig Config { get; }
        public ModbusFrameworkController Controller { get; } = ModbusStack.CreateController();
        public DeviceConnectionBroker Broker { get; }
        public DeviceData Device { get; }

        public ConnectedPump()
        {
            Config = Configuration.Create(Logger);
            var gateway = new SelronexPumpGateway(Config, Controller, new PumpRequestHelper(), Logger);
            Broker = new DeviceConnectionBroker(Config, new AvailableDevices(), gateway, Logger,
                new CommsSettingsDataConfigModel(new ExternalConfigFileReader(), Logger));
            Device = gateway.CanConnect(new DeviceData(1, Line.Port, 1), 1, 1, 19200);
        }

        /// <summary>
        /// Makes the pump the active device and waits until the handlers registered so far were told.
        /// </summary>
        public DeviceData Activate()
        {
            var told = new ManualResetEventSlim();
            Broker.RegisterForActiveDeviceNotification(device => told.Set());
            var active = Broker.ActivateDevice(Device);
            told.Wait(5000);
            Thread.Sleep(200);
            return active;
        }

        /// <summary>
        /// Short timeouts and no retries, so that a silent pump is noticed quickly.
        /// </summary>
        public void ExpectSilence()
        {
            Controller.SetReadTimeoutMs(Line.Port, 200);
            Controller.SetRetryAttempts(Line.Port, 0);
        }

        public void Dispose()
        {
            Controller.Close();
            Line.Dispose();
        }
    }
}
