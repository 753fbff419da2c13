/*
 * Implements the device steps over an IModbusMaster, wrapping each blocking Modbus call in
 * Task.Run so it runs off the caller's thread. Every request goes to slave address 1. Commands are
 * sent by writing 0 and then the command code to register 0x420, while system commands go to
 * register 81. SwitchToBootloaderComParameters saves the current baud rate, and
 * RestoreDefaultComParameters puts that saved rate back, so the two are called in that order.
 */
using System.Threading.Tasks;

namespace PumpUpdater2
{
    public class NextDevice : IUpdateDevice
    {
        private readonly IModbusMaster modbus;
        private byte slaveAddress = 1;
        /// <summary>
        /// Holds the rate saved by SwitchToBootloaderComParameters. Until that runs,
        /// RestoreDefaultComParameters falls back to 38400.
        /// </summary>
        private int defaultBaudrate = 38400;

        public NextDevice(IModbusMaster modbus)
        {
            this.modbus = modbus;
        }

        public Task ClearSystemCommandRegister()
        {
            return WriteHoldingRegisterAsync(81, 0);
        }

        public Task PumpGeneralReset()
        {
            return WriteHoldingRegisterAsync(81, 3);
        }

        public Task<bool> ReadHasLatchedFault()
        {
            return Run(() =>
            {
                ushort[] s = modbus.ReadInputRegisters(slaveAddress, 99, 1);
                // Returns true when the reply is empty or when bit 12 (0x1000) of register 99 is
                // clear.
                return s.Length < 1 || ((s[0] & (1 << 12)) != (1 << 12));
            });
        }

        public Task<DeviceStatus> ReadStatus()
        {
            return Run(() =>
            {
                ushort[] s = modbus.ReadInputRegisters(slaveAddress, 0x060, 0x008);
                // Keeps only the first of the eight registers read. An empty reply gives status 0,
                // which reports no flash mode.
                return new DeviceStatus(s.Length != 0 ? s[0] : default);
            });
        }

        public Task SetCommandReset()
        {
            return SetCommand(1);
        }

        private Task SetCommand(ushort command)
        {
            return Run(() =>
            {
                WriteHoldingRegister(0x420, 0);
                WriteHoldingRegister(0x420, command);
            });
        }

        public Task SetCommandNine()
        {
            return SetCommand(9);
        }

        public Task SetCommandSix()
        {
            return SetCommand(6);
        }

        public Task SetServiceMode()
        {
            return Run(() =>
            {
                // Writes both words in one request, to registers 0x05E and 0x05F.
                return modbus.WriteHoldingRegisters(slaveAddress, 0x05E, new ushort[] { 0x4801, 0x2956 });
            });
        }

        public Task SwitchToBootloaderComParameters()
        {
            return Run(() =>
            {
                defaultBaudrate = modbus.BaudRate;
                modbus.BaudRate = 38400;
                // The bootloader settings use a 6000 ms read timeout, and restoring sets 2000 ms.
                modbus.SetReadTimeoutMs(6000);
            });
        }

        public Task RestoreDefaultComParameters()
        {
            return Run(() =>
            {
                modbus.BaudRate = defaultBaudrate;
                modbus.SetReadTimeoutMs(2000);
            });
        }

        public Task WriteFileRecord(int fileIndex, FileRecord record)
        {
            return Run(() =>
            {
                // The int index is cast to ushort, so values above 65535 wrap.
                return modbus.WriteFileRecord(slaveAddress, (ushort)fileIndex, record.RecordNumber, record.Data);
            });
        }

        private Task Run(System.Action fn)
        {
            return Task.Run(fn);
        }

        private Task<T> Run<T>(System.Func<T> fn)
        {
            return Task.Run(fn);
        }

        private Task WriteHoldingRegisterAsync(ushort register, ushort value)
        {
            return Run(() => WriteHoldingRegister(register, value));
        }

        private void WriteHoldingRegister(ushort register, ushort value)
        {
            modbus.WriteHoldingRegisters(slaveAddress, register, new ushort[] { value });
        }
    }
}
