using System;
using System.Collections.Generic;

namespace DeviceDataModel
{
    /// <summary>
    /// Stores display data for a parameter
    /// </summary>
    public class DataParamDisplayData
    {
        #region Fields

        /// <summary>
        /// Stores the display index for the data param view
        /// </summary>
        public ushort Index { get; private set; }

        /// <summary>
        /// Title of the data param
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Underlying raw data parameter
        /// </summary>
        public string Parameter { get; private set; }

        /// <summary>
        /// Conversion, units, interval, range, limit and flags are stored as given with no
        /// validation.
        /// </summary>
        public string Conversion { get; set; }

        public string Units { get; set; }

        public ushort Interval { get; set; }

        public int MaxRange { get; set; }

        public int Limit { get; set; }

        public string Flags { get; set; }

        /// <summary>
        /// Raw data values and their corresponding descriptions
        /// </summary>
        private IDictionary<ushort, string> _valueDescriptionMap = new Dictionary<ushort, string>();

        #endregion

        /// <summary>
        /// DataParamDisplayData constructor
        /// </summary>
        /// <param name="index"></param>
        /// <param name="title"></param>
        /// <param name="parameter"></param>
        public DataParamDisplayData(ushort index, string title, string parameter)
        {
            Index = index;
            Title = title;
            Parameter = parameter;
            _valueDescriptionMap = new Dictionary<ushort, string>();
        }

        /// <summary>
        /// Variant for charted parameters that also carries poll interval, range and limit.
        /// </summary>
        public DataParamDisplayData(ushort index, string title, string parameter, ushort interval, int maxRange, int limit)
        {
            Index = index;
            Title = title;
            Parameter = parameter;
            Interval = interval;
            MaxRange = maxRange;
            Limit = limit;
            _valueDescriptionMap = new Dictionary<ushort, string>();
        }

        /// <summary>
        /// Constructor for parameters with filled in Value Descriptions
        /// </summary>
        /// <param name="index"></param>
        /// <param name="title"></param>
        /// <param name="parameter"></param>
        /// <param name="valueDescriptionMap"></param>
        public DataParamDisplayData(ushort index, string title, string parameter,
                                    IDictionary<ushort, string> valueDescriptionMap, string flags = null)
            : this(index, title, parameter)
        {
            // A copy is taken so the caller's dictionary can change without affecting this object.
            _valueDescriptionMap = new Dictionary<ushort, string>(valueDescriptionMap);
            Flags = flags;
        }

        /// <summary>
        /// Set the description corresponding to the Id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="description"></param>
        public void AddValueDescriptionEntry(ushort id, string description)
        {
            // Adding an existing id overwrites its description instead of throwing.
            if (_valueDescriptionMap.ContainsKey(id))
            {
                _valueDescriptionMap[id] = description;
                return;
            }
            _valueDescriptionMap.Add(id, description);
        }

        /// <summary>
        /// Get the description corresponding to the specified Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDescription(ushort id)
        {
            // An unknown id yields an empty string, never null.
            string description = string.Empty;
            if (_valueDescriptionMap.ContainsKey(id))
            {
                description = _valueDescriptionMap[id];
            }
            return description;
        }

        /// <summary>
        /// Get the ID corresponding to the specified description
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        public ushort GetIdValue(string description)
        {
            // Returns the first key whose description matches exactly; an unknown description
            // gives 0, which cannot be told apart from a real id of 0.
            ushort val = 0;
            foreach (var pair in _valueDescriptionMap)
            {
                if (pair.Value == description)
                {
                    val = pair.Key;
                    break;
                }
            }
            return val;
        }

        /// <summary>
        /// Get all the ID values and their corresponding descriptions
        /// </summary>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<ushort, string>> GetValuesDescriptions()
        {
            // Exposes the live map, so a caller that casts back can modify it.
            return _valueDescriptionMap;
        }

        /// <summary>
        /// Get a list of all the descriptions associated with the various IDs
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetDescriptions()
        {
            return _valueDescriptionMap.Values;
        }
    }
}
