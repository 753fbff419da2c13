/*
 * Plain settable classes that hold display configuration. DisplayConfigSettings keeps a list of
 * Display entries; each has an Id, the Pump family and variant pairs it covers, and the Element
 * list that describes each shown parameter. The classes contain only properties and no logic.
 */
using System.Collections.Generic;

namespace DeviceDataModel
{
    /// <summary>
    /// Stores an ordered collection of data required for display data
    /// </summary>
    public class DisplayConfigSettings
    {
        /// <summary>
        /// Collection of instrument data required for display
        /// </summary>
        public List<Display> Displays { get; set; }
    }

    public class Display
    {
        /// <summary>
        /// Display Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The same Pump type is used by Sequence.Pumps in DeviceOperationSequences.
        /// </summary>
        public List<Pump> Pumps { get; set; }

        public List<Element> Elements { get; set; }
    }

    public class Pump
    {
        /// <summary>
        /// Pump family
        /// </summary>
        public string Family { get; set; }

        public string Variant { get; set; }
    }
    public class Element
    {
        public ushort Increment { get; set; }

        public ushort Index { get; set; }

        public string Title { get; set; }

        public string Parameter { get; set; }

        public string reference_register { get; set; }

        public string Conversion { get; set; }

        public string Units { get; set; }

        public ushort interval { get; set; }

        public int max_range { get; set; }

        public int min_range { get; set; }

        public string min_range_parameter { get; set; }

        public string max_range_parameter { get; set; }

        public int limit { get; set; }

        public string Flags { get; set; }

        public float scale_factor { get; set; }

        public string max_register { get; set; }

        public string min_register { get; set; }

        public string limit_register { get; set; }

        public string limit_reference_register { get; set; }

        /// <summary>
        /// Keyed by description with the ushort value as the entry, the reverse of the
        /// ushort-to-description map that DataParamDisplayData keeps.
        /// </summary>
        public Dictionary<string, ushort> ValueDescriptionMap { get; set; }
    }
}
