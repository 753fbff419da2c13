/*
 * Display record pairing an entry number with its report text lines.
 */
namespace InterfaceAdapters.FaultLog
{
    using System.Collections.Generic;

    public class FaultLogEntryDisplay
    {
        public string Index { get; set; }
        public List<string> FaultInformation { get; set; }
    }
}
