/*
 * Builds Modbus requests for a pump client interface on top of an IModbusDriverWrapper, using the
 * fixed register addresses in ClientInterfaceRegisters. Open must supply the driver before any
 * other member uses it, because the constructor only sets the target slave address. Each command
 * method sends one or two register writes or reads to SlaveAddress, passes the caller's delay
 * through to the driver, and returns nothing. The register properties at the end expose the same
 * enum values as ushort.
 */
using ModbusDeviceInterfaces;
using PumpUpdaterInterfaces;

namespace PumpUpdater.ClientInterface
{
    /// <summary>
    /// ServiceKeyHigh and ServiceKeyLow are adjacent addresses, so a single two-word write starting
    /// at the high key covers both.
    /// </summary>
    public enum ClientInterfaceRegisters
    {
        ServiceCommand = 4000,
        Status01 = 3952,
        ConfigCommand = 3937,
        ControlSoftwareDrawingNum = 3872,
        BootLoaderDrawingNo = 3920,
        LatchedFault = 3955,
        ServiceKeyHigh = 3950,
        ServiceKeyLow = 3951,
        SlaveAddress = 144
    }

    public class ClientInterfaceMessageDispatcher : IClientInterfaceMessageDispatcher, IPumpMessageDispatcher
    {
        /// <summary>
        /// This stays null until Open runs, so calling any driver-backed member first throws a
        /// NullReferenceException.
        /// </summary>
        private IModbusDriverWrapper _driver = null;

        public byte SlaveAddress { get; set; }
        public int CommsBaudRate
        {
            get { return _driver.CommsBaudRate; }
            // The setter writes to the driver only when the rate differs, so setting the current
            // value again leaves the driver untouched.
            set { if (value != _driver.CommsBaudRate) { _driver.CommsBaudRate = value; } }
        }
        public void SetCommsTimeout(int timeoutPeriodMs)
        {
            _driver.TimeoutMs = timeoutPeriodMs;
        }
        public void SetServiceMode(ulong waitDelayMs = 0)
        {
            // Two zero words starting at 3950 fill ServiceKeyHigh and ServiceKeyLow (3951) in one
            // request.
            _driver.WriteRegisters(SlaveAddress, (ushort)ClientInterfaceRegisters.ServiceKeyHigh, new ushort[] { 0x0000, 0x0000 }, waitDelayMs);
        }

        public void SetServiceCommand(ServiceCommandType serviceCommand, ulong waitDelayMs = 0)
        {
            SetServiceCommand(new ushort[] { (ushort)serviceCommand }, waitDelayMs);
        }

        public void SetServiceCommand(ushort[] data, ulong waitDelayMs = 0)
        {
            // The command register is cleared to 0 before the new data is written. Only this
            // clearing write carries the caller's delay; the data write that follows uses no
            // delay.
            _driver.WriteRegisters(SlaveAddress, (ushort)ClientInterfaceRegisters.ServiceCommand, new ushort[]{ 0 }, waitDelayMs);
            _driver.WriteRegisters(SlaveAddress, (ushort)ClientInterfaceRegisters.ServiceCommand, data, 0);
        }

        public void ReadStatus(ulong waitDelayMs = 0)
        {
            // Reads eight registers, 3952 through 3959, a range that includes LatchedFault at
            // 3955.
            _driver.ReadRegisters(SlaveAddress, (ushort)ClientInterfaceRegisters.Status01, 8, waitDelayMs);
        }
               
        public void RestoreFactoryDefault(ulong waitDelayMs = 0)
        {
            // The ConfigCommand values written by the methods here are 0 from
            // ClearSystemCommandRegister, 1 from StoreParameterChanges, 2 from
            // RestoreFactoryDefault and 3 from PumpGeneralReset.
            _driver.WriteRegisters(SlaveAddress, (ushort)ClientInterfaceRegisters.ConfigCommand, new ushort[] { 2 }, waitDelayMs);
        }

        public void WriteSlaveAddress(byte slaveAddress, ulong waitDelayMs = 0)
        {
            // The request goes to the current SlaveAddress, and the property is not changed here,
            // so later calls keep using the old address until the caller updates it.
            _driver.WriteRegisters(SlaveAddress, (ushort)ClientInterfaceRegisters.SlaveAddress, new ushort[] { slaveAddress }, waitDelayMs);
        }

        public void ClearSystemCommandRegister(ulong waitDelayMs = 0)
        {
            _driver.WriteRegisters(SlaveAddress, (ushort)ClientInterfaceRegisters.ConfigCommand, new ushort[]{0}, waitDelayMs);
        }

        public void StoreParameterChanges(ulong waitDelayMs = 0)
        {
            _driver.WriteRegisters(SlaveAddress, (ushort)ClientInterfaceRegisters.ConfigCommand, new ushort[] { 1 }, waitDelayMs);
        }

        public void PumpGeneralReset(ulong waitDelayMs = 0)
        {
            _driver.WriteRegisters(SlaveAddress, (ushort)ClientInterfaceRegisters.ConfigCommand, new ushort[] { 3 }, waitDelayMs);
        }

        public void CheckForLatchedFault(ulong waitDelayMs = 0)
        {
            _driver.ReadRegisters(SlaveAddress, (ushort)ClientInterfaceRegisters.LatchedFault, 1, waitDelayMs);
        }

        public void WriteFileRecord(byte slaveAddress, ushort fileNumber, ushort recordNumber, byte[] newData, ulong waitDelayMs = 0)
        {
            // Uses the slaveAddress argument instead of the SlaveAddress property, so file records
            // can go to a different device.
            _driver.WriteFileRecord(slaveAddress, fileNumber, recordNumber, newData, waitDelayMs);
        }

        /// <summary>
        /// Must run before any register or file call. It replaces both the driver and the slave
        /// address, and the address defaults to 1.
        /// </summary>
        public void Open(IModbusDriverWrapper driver, byte slaveAddress = 1)
        {
            _driver = driver;
            SlaveAddress = slaveAddress;
        }

        public ClientInterfaceMessageDispatcher(byte slaveAddress = 1)
        {
            SlaveAddress = slaveAddress;
        }

        public ushort ServiceCommandRegister
        {
            get
            {
                return (ushort)ClientInterfaceRegisters.ServiceCommand;
            }
        }
        
        public ushort StatusRegister
        {
            get
            {
                return (ushort)ClientInterfaceRegisters.Status01;
            }
        }
        
        public ushort ConfigCommandRegister
        {
            get
            {
                return (ushort)ClientInterfaceRegisters.ConfigCommand;
            }
        }
        
        public ushort ControlSoftwareDrawingNumRegister
        {
            get
            {
                return (ushort)ClientInterfaceRegisters.ControlSoftwareDrawingNum;
            }
        }
        
        public ushort BootloaderDrawingNumberRegister
        {
            get
            {
                return (ushort)ClientInterfaceRegisters.BootLoaderDrawingNo;
            }
        }
        
        public ushort LatchedFaultRegister
        {
            get
            {
                return (ushort)ClientInterfaceRegisters.LatchedFault;
            }
        }
        
        public ushort ServiceKeyHighRegister
        {
            get
            {
                return (ushort)ClientInterfaceRegisters.ServiceKeyHigh;
            }
        }
        
        public ushort ServiceKeyLowRegister
        {
            get
            {
                return (ushort)ClientInterfaceRegisters.ServiceKeyLow;
            }
        }
        
        public ushort SlaveAddressRegister
        {
            get
            {
                return (ushort)ClientInterfaceRegisters.SlaveAddress;
            }
        }
    }
}
