namespace InterfaceAdapters.Presenters
{
    /// <summary>
    /// Marks the comms settings adapter as the comms settings display; no members are called
    /// through it.
    /// </summary>
    public interface IModbusCommsSettingsDisplay
    {
    }
}
