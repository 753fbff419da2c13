/*
 * Turns named drive operations into Modbus register reads and writes on an IModbusDriverWrapper,
 * using the addresses in DriveRegisters. The driver arrives only through Open, so Open must run
 * before any method or CommsBaudRate access; otherwise the null _driver field throws
 * NullReferenceException. Every register call targets the SlaveAddress property except
 * WriteFileRecord. The methods return nothing, so replies must be picked up elsewhere, for
 * instance through the driver events that SoftwareUpdater subscribes to.
 */
using PumpUpdaterInterfaces;
using ModbusDeviceInterfaces;

namespace PumpUpdater
{
    public class PumpMessageDispatcher : IPumpMessageDispatcher
    {
        private IModbusDriverWrapper _driver;

        /// <summary>
        /// Set by the constructor and Open, or directly by a caller. WriteSlaveAddress does not
        /// change it.
        /// </summary>
        public byte SlaveAddress { get; set; }

        #region Properties
        /// <summary>
        /// Each property returns a DriveRegisters int constant as ushort. This compiles only
        /// because each constant fits in 16 bits.
        /// </summary>
        public ushort ServiceCommandRegister { get { return DriveRegisters.ServiceCommand; } }
        public ushort StatusRegister { get { return DriveRegisters.Status01; } }
        public ushort ConfigCommandRegister { get { return DriveRegisters.ConfigCommand; } }
        public ushort ControlSoftwareDrawingNumRegister { get { return DriveRegisters.ControlSoftwareDrawingNum; } }
        public ushort BootloaderDrawingNumberRegister { get { return DriveRegisters.BootLoaderDrawingNo; } }
        public ushort LatchedFaultRegister { get { return DriveRegisters.LatchedFault; } }
        public ushort ServiceKeyHighRegister { get { return DriveRegisters.ServiceKeyHigh; } }
        public ushort ServiceKeyLowRegister { get { return DriveRegisters.ServiceKeyLow; } }
        public ushort SlaveAddressRegister { get { return DriveRegisters.SlaveAddress; } }


        public int CommsBaudRate
        {
            get
            {
                //Just use the setting as it's (should) be set when connecting to hardware.
                return _driver.CommsBaudRate;
            }
            set
            {
                //Driver's baud rate may also be set during connect, but it could be changed also when changing 
                //the setting anyway.
                _driver.CommsBaudRate = value;
            }
        }
        #endregion

        public void SetCommsTimeout(int timeoutPeriodMs)
        {
            _driver.TimeoutMs = timeoutPeriodMs;
        }

        /// <summary>
        /// The two-word array covers ServiceKeyHigh and the following ServiceKeyLow in one write,
        /// with a wait delay of 0.
        /// </summary>
        public void SetServiceMode(ulong waitDelayMs = 0)
        {
            //Service key (placeholder values)
            var serviceKeyHigh = new ushort[] { 0x0000, 0x0000 };
            _driver.WriteRegisters(SlaveAddress, DriveRegisters.ServiceKeyHigh, serviceKeyHigh, 0);
        }

        public void SetServiceCommand(ServiceCommandType serviceCommand, ulong waitDelayMs = 0)
        {
            // The enum value is cast to a single ushort word, so exactly one register is written.
            SetServiceCommand(new ushort[]{(ushort)serviceCommand}, waitDelayMs);
        }

        /// <summary>
        /// The clearing write uses waitDelayMs. The command write omits that argument and so takes
        /// the driver's default for it.
        /// </summary>
        public void SetServiceCommand(ushort[] data, ulong waitDelayMs = 0)
        {
            //Clear the command first
            _driver.WriteRegisters(SlaveAddress, DriveRegisters.ServiceCommand, new ushort[1], waitDelayMs);
            //Write the command
            _driver.WriteRegisters(SlaveAddress, DriveRegisters.ServiceCommand, data);
        }

        public void ReadStatus(ulong waitDelayMs = 0)
        {
            // Fetches 0x60 to 0x67 in one request.
            _driver.ReadRegisters(SlaveAddress, DriveRegisters.Status01, 0x0008, waitDelayMs);
        }

        public void RestoreFactoryDefault(ulong waitDelayMs = 0)
        {
            _driver.WriteRegisters(SlaveAddress, DriveRegisters.ConfigCommand, new ushort[1] { 0x0002 }, waitDelayMs);
        }

        public void WriteSlaveAddress(byte slaveAddress, ulong waitDelayMs = 0)
        {
            // The request goes to the current SlaveAddress, and the property keeps its old value.
            // Later calls therefore still target the old address until SlaveAddress is set or Open
            // is called again.
            _driver.WriteRegisters(SlaveAddress, DriveRegisters.SlaveAddress, new ushort[1] { slaveAddress }, waitDelayMs);
        }

        public void ClearSystemCommandRegister(ulong waitDelayMs = 0)
        {
            // Writes 0 to ConfigCommand (0x51), the same register that StoreParameterChanges,
            // RestoreFactoryDefault and PumpGeneralReset set to 1, 2 and 3.
            _driver.WriteRegisters(SlaveAddress, DriveRegisters.ConfigCommand, new ushort[1]{ 0x0000 }, waitDelayMs);
        }

        public void StoreParameterChanges(ulong waitDelayMs = 0)
        {
            _driver.WriteRegisters(SlaveAddress, DriveRegisters.ConfigCommand, new ushort[1] { 0x0001 }, waitDelayMs);
        }

        public void PumpGeneralReset(ulong waitDelayMs = 0)
        {
            _driver.WriteRegisters(SlaveAddress, DriveRegisters.ConfigCommand, new ushort[1]{0x0003}, waitDelayMs);
        }

        public void CheckForLatchedFault(ulong waitDelayMs = 0)
        {
            _driver.ReadRegisters(SlaveAddress, DriveRegisters.LatchedFault, 0x0001, waitDelayMs);
        }

        public void WriteFileRecord(byte slaveAddress, ushort fileNumber, ushort recordNumber, byte[] newData, ulong waitDelayMs = 0)
        {
            // Unlike the other calls, this uses the slaveAddress argument rather than the
            // SlaveAddress property.
            _driver.WriteFileRecord(slaveAddress, fileNumber, recordNumber, newData, waitDelayMs);
        }

        #region Initialisation
        /// <summary>
        /// Define constructor so all properties may be initialised via the object intilialiser syntax.
        /// </summary>
        /// <param name="slaveAddress">Address of the slave unit</param>
        public PumpMessageDispatcher(byte slaveAddress = 1)
        {
            SlaveAddress = slaveAddress;
        }

        /// <summary>
        /// Replaces the driver and resets SlaveAddress, which defaults to 1. An address set earlier
        /// is lost unless it is passed again.
        /// </summary>
        public void Open(IModbusDriverWrapper driver, byte slaveAddress = 1)
        {
            _driver = driver;
            SlaveAddress = slaveAddress;
        }
        #endregion
    }
}
