using System.Collections.Concurrent;
using System.Diagnostics;
using ModbusDeviceInterfaces;
using PumpDataInterfaces;
using SolmeTor;
using SolmeTor.Pump;
using Xunit;

namespace Tests.PumpData
{
    public class PumpCommandTests
    {
        [Fact]
        public void ASystemCommandIsLeftInThePumpsCommandRegister()
        {
            using var pump = new ConnectedPump();
            var device = pump.Activate();
            var monitor = new PumpMonitor(pump.Controller, pump.Config, pump.Logger, new FullScaleValuesReader(pump.Controller, pump.Broker, pump.Logger));
            var processor = new PumpCommandProcessor(monitor, pump.Controller, pump.Logger) { ActiveDevice = device };
            processor.Start(1);

            processor.SystemCommand(2);

            var readings = new BlockingCollection<IPumpDataParameter>();
            var transaction = pump.Controller.StartTransaction(9, device.Channel, TransactionPriority.Normal, readings.Add);
            var watch = Stopwatch.StartNew();
            ushort command = 0;
            while (command != 2 && watch.ElapsedMilliseconds < 5000)
            {
                pump.Controller.ReadData(device.DeviceAddress, device.Channel, transaction.TransactionId, 80, 1);
                Assert.True(readings.TryTake(out var reading, 5000));
                command = reading.RawData[0];
            }
            Assert.Equal(2, command);
        }
    }
}
