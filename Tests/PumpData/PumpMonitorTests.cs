/*
 * Checks PumpMonitor. Once it has the active device and is started, it raises OnMonitors with a
 * dictionary of scaled values, OnStatusReceived with the status register, and OnAlarm. When the
 * pump stops answering, the broker's active device is cleared and its listeners are told with
 * null. Events arrive on the monitor's thread, so they are collected in BlockingCollections.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using DeviceDataModel;
using SolmeTor;
using SolmeTor.Pump;
using Xunit;

namespace Tests.PumpData
{
    public class PumpMonitorTests
    {
        [Fact]
        public void TheMonitorSequenceIsPolledAndScaled_StatusAndAlarmAreReported()
        {
            using var pump = new ConnectedPump();
            var monitor = new PumpMonitor(pump.Controller, pump.Config, pump.Logger, new FullScaleValuesReader(pump.Controller, pump.Broker, pump.Logger));
            var monitors = new BlockingCollection<Dictionary<string, object>>();
            var statuses = new BlockingCollection<DeviceStatusRegister>();
            var alarms = new BlockingCollection<bool>();
            // A copy is queued, so the values checked are those of the first event.
            monitor.OnMonitors += (sender, e) => monitors.Add(new Dictionary<string, object>(e.MonitoredParameters));
            monitor.OnStatusReceived += (address, status) => statuses.Add(status);
            monitor.OnAlarm += (address, active) => alarms.Add(active);

            monitor.NewActiveDevice(pump.Activate());
            monitor.Start(1);

            Assert.True(monitors.TryTake(out var values, 10000));
            // The stand-in holds 30720 of a 1600 Hz full scale and 4096 of 20 A.
            Assert.Equal(1500.0, (double)values["motor_frequency"], 3);
            Assert.Equal(2.5, (double)values["link_current"], 3);
            // Each poll reports exactly seven monitored parameters.
            Assert.Equal(7, values.Count);
            Assert.True(statuses.TryTake(out var status, 5000));
            Assert.Equal(DeviceStatusRegister.Normal | DeviceStatusRegister.AboveRampSpeed, status);
            Assert.True(alarms.TryTake(out var alarm, 5000));
            Assert.True(alarm);
        }

        [Fact]
        public void WhenThePumpStopsAnsweringDuringMonitoring_TheBrokerDropsTheActiveDevice()
        {
            using var pump = new ConnectedPump();
            var monitor = new PumpMonitor(pump.Controller, pump.Config, pump.Logger, new FullScaleValuesReader(pump.Controller, pump.Broker, pump.Logger));
            var monitors = new BlockingCollection<object>();
            monitor.OnMonitors += (sender, e) => monitors.Add(e);
            monitor.NewActiveDevice(pump.Activate());
            monitor.Start(1);
            Assert.True(monitors.TryTake(out _, 10000));
            var told = new BlockingCollection<DeviceData>();
            // Registering calls back at once with the current device, which the zero timeout take
            // proves. A null becomes an empty DeviceData, so it can be queued and recognised by a
            // DeviceId of 0.
            pump.Broker.RegisterForActiveDeviceNotification(device => told.Add(device ?? new DeviceData()));
            Assert.True(told.TryTake(out var device, 0));

            pump.ExpectSilence();
            pump.Line.StopPump();

            // The second notification, after the silence, must be the null that was turned into an
            // empty device.
            Assert.True(told.TryTake(out device, 15000));
            Assert.Equal(0u, device.DeviceId);
            Assert.Null(pump.Broker.ActiveDevice);
        }
    }
}
