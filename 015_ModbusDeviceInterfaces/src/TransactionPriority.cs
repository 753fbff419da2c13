namespace ModbusDeviceInterfaces
{
    /// <summary>
    /// The priorities run in rising order from NORMAL through HIGH to VERY_HIGH, so the order of
    /// the members matters if they are compared as numbers.
    /// </summary>
    public enum TransactionPriority
    {
        NORMAL,
        HIGH,
        VERY_HIGH
    }
}
