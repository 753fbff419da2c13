namespace ModbusDeviceInterfaces
{
    /// <summary>
    /// Codes to explain the modbus message type.
    /// </summary>
    public enum ModbusMessageType
    {
        /// <summary>
        /// Request to read a register.
        /// </summary>
        ReadHoldingRegister,
        ReadHoldingRegisters = ReadHoldingRegister,
        /// <summary>
        /// Request to read an input register.
        /// </summary>
        ReadInputRegister,
        /// <summary>
        /// Request to read input registers.
        /// </summary>
        ReadInputRegisters,
        /// <summary>
        /// Request ot write a register.
        /// </summary>
        WriteHoldingRegister,
        /// <summary>
        /// Request to write to multiple holding registers.
        /// </summary>
        WriteHoldingRegisters,
        WriteHoldingRegistersMulti = WriteHoldingRegisters,
        /// <summary>
        /// Request to write a file record.
        /// </summary>
        WriteFileRecord

    }//EoEnum
}
