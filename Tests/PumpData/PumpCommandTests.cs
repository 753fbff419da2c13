/*
 * Checks that PumpCommandProcessor.SystemCommand leaves its code in the pump. After the processor
 * is started on the active device, the test reads register 80 over Modbus until it holds the code
 * or five seconds have passed.
 */
using System.Diagnostics;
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

            var watch = Stopwatch.StartNew();
            ushort command = 0;
            // The write happens on the processor's own thread, so the register is polled. The loop
            // ends on the expected value or on the timeout, and the assertion after it tells the
            // two apart.
            while (command != 2 && watch.ElapsedMilliseconds < 5000)
            {
                var values = ModbusStack.ReadRegisters(pump.Controller, device.Channel, 80, 1);
                // A null read means the pump gave no reply, which fails at once instead of waiting
                // out the timeout.
                Assert.NotNull(values);
                command = values[0];
            }
            Assert.Equal(2, command);
        }
    }
}
