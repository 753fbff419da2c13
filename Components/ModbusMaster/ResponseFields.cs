namespace ModbusMaster
{
    /// <summary>
    /// Positions of the fields at the start of a Modbus RTU frame.
    /// </summary>
    internal enum ResponseFields
    {
        SlaveAddress = 0,
        FunctionCode = 1
    }
}
