/*
 * Holds a table from uint indices to pairs of parameter names. Lookups by index return null when
 * the index is absent, and parameter names are found by a linear search.
 */
namespace InterfaceAdapters.KeyParamDisplay
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    internal struct StatusGaugeItem
    {
        public string Parameter { get; set; }
        public string ReferenceParameter { get; set; }
    }

    internal class StatusGaugeItemDataDictionary
    {
        /// <summary>
        /// A ConcurrentDictionary used through IDictionary. Add therefore throws ArgumentException
        /// when the index is already present.
        /// </summary>
        private IDictionary<uint, StatusGaugeItem> _dataItemDictionary = new ConcurrentDictionary<uint, StatusGaugeItem>();

        internal bool ContainsKey(uint index)
        {
            return _dataItemDictionary.ContainsKey(index);
        }

        /// <summary>
        /// Scans every stored item with a case-sensitive comparison. An item stored with a null
        /// Parameter makes the comparison throw NullReferenceException.
        /// </summary>
        internal bool ContainsParameter(string parameter)
        {
            bool ret = false;
            foreach (StatusGaugeItem item in _dataItemDictionary.Values)
            {
                if (item.Parameter.Equals(parameter))
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        internal void Add(uint index, string parameter, string referenceParameter)
        {
            _dataItemDictionary.Add(index, new StatusGaugeItem {Parameter = parameter, ReferenceParameter = referenceParameter});
        }

        /// <summary>
        /// Returns null for an unknown index. The two accessors differ only in which field of the
        /// pair they return.
        /// </summary>
        internal string GetParameter(uint index)
        {
            string retVal = null;

            if (_dataItemDictionary.ContainsKey(index))
            {
                retVal = _dataItemDictionary[index].Parameter;
            }

            return retVal;
        }

        internal string GetReferenceParameter(uint index)
        {
            string retVal = null;

            if (_dataItemDictionary.ContainsKey(index))
            {
                retVal = _dataItemDictionary[index].ReferenceParameter;
            }

            return retVal;
        }

        internal void Clear()
        {
            _dataItemDictionary.Clear();
        }
    }
}
