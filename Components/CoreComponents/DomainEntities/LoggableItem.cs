/*
 * Holds a label for a loggable item and whether it is charted. Charting is on by default, and both
 * values are fixed after construction.
 */
namespace CoreComponents.DomainEntities
{
    public class LoggableItem
    {
        public LoggableItem(string label, bool hasChart = true)
        {
            Label = label;
            HasChart = hasChart;
        }

        public string Label { get; private set; }
        public bool HasChart { get; private set; }
    }
}
