namespace PumpUpdaterInterfaces
{
    /// <summary>
    /// The order of the files written to the pump's memory; each value is also the Modbus file
    /// number that file's records are written to.
    /// </summary>
    public enum MemoryFileOrder : ushort
    {
        FileOne = 1,
        FileTwo = 2
    }
}
