namespace InterfaceAdapters.Presenters
{
    /// <summary>
    /// One line of the pump details tooltip: item name and its value.
    /// </summary>
    public class DisplayPumpInfo
    {
        public string Item { get; set; }
        public string ItemValue { get; set; }
    }
}
