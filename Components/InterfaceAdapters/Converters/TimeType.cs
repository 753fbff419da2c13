/*
 * Holds hours, minutes and seconds as three separate strings.
 */
namespace InterfaceAdapters.Converters
{
    public struct TimeType
    {
        public string _hours;
        public string _minutes;
        public string _seconds;
    }
}
