/*
 * Declares the Modbus command surface an updater uses to drive a pump: Open binds a driver and a
 * slave address that defaults to 1, and the other methods issue register and file-record
 * operations. Each operation takes an optional delay in milliseconds that defaults to 0.
 * ServiceCommandType names the numeric codes accepted by SetServiceCommand, and the ushort[]
 * overload takes raw data.
 */
using ModbusDeviceInterfaces;

namespace PumpUpdaterInterfaces
{
    public enum ServiceCommandType
    {
        CLEAR = 0,
        RESET = 1,
        THREE = 3,
        SIX = 6,
        NINE = 9,
        /// <summary>
        /// These aliases share values with the numbered members: Reset is 1, UnlockFlash is 9 and
        /// Go is 6, so each pair is one value.
        /// </summary>
        Reset = RESET,
        UnlockFlash = NINE,
        Go = SIX
    }

    public  interface IPumpMessageDispatcher
    {
        // Setup 
        void SetCommsTimeout(int timeoutPeriodMs);

        void SetServiceMode(ulong waitDelayMs = 0);
        void SetServiceCommand(ServiceCommandType serviceCommand, ulong waitDelayMs = 0);
        void SetServiceCommand(ushort[] data, ulong waitDelayMs = 0);
        void ReadStatus(ulong waitDelayMs = 0);
        void RestoreFactoryDefault(ulong waitDelayMs = 0);
        void WriteSlaveAddress(byte slaveAddress, ulong waitDelayMs = 0);
        void ClearSystemCommandRegister(ulong waitDelayMs = 0);
        void StoreParameterChanges(ulong waitDelayMs = 0);
        void PumpGeneralReset(ulong waitDelayMs = 0);
        void CheckForLatchedFault(ulong waitDelayMs = 0);
        void Open(IModbusDriverWrapper driver, byte slaveAddress = 1);
        void WriteFileRecord(byte slaveAddress, ushort fileNumber, ushort recordNumber, byte[] newData, ulong waitDelayMs = 0);
        byte SlaveAddress { get; set; }
        int CommsBaudRate { get; set; }
        ushort ServiceCommandRegister { get; }
        ushort StatusRegister { get; }
        ushort ConfigCommandRegister { get; }
        ushort ControlSoftwareDrawingNumRegister { get; }
        ushort BootloaderDrawingNumberRegister { get; }
        ushort LatchedFaultRegister { get; }
        ushort ServiceKeyHighRegister { get; }
        ushort ServiceKeyLowRegister { get; }
        ushort SlaveAddressRegister { get; }
    }
}
