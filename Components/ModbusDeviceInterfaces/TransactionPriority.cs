namespace ModbusDeviceInterfaces
{
    /// <summary>
    /// The priorities run in rising order from Background through NORMAL and HIGH to VERY_HIGH, so
    /// the order of the members matters if they are compared as numbers. Callers name some levels
    /// in other ways; those names share the value of the level they mean.
    /// </summary>
    public enum TransactionPriority
    {
        Background,
        NORMAL,
        Low = NORMAL,
        Normal = NORMAL,
        Standard = NORMAL,
        Medium,
        HIGH,
        High = HIGH,
        HighTransaction = HIGH,
        VERY_HIGH,
        VeryHigh = VERY_HIGH
    }
}
