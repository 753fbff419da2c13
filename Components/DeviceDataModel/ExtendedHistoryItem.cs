/*
 * Records one timestamped snapshot of named raw register arrays. Each item copies the parameter
 * sequence it is given into its own list.
 */
using System;
using System.Collections.Generic;

namespace DeviceDataModel
{
    public class ExtendedHistoryItem : ICloneable
    {
        public DateTime TimeStamp { get; private set; }
        public ICollection<ExtendedHistoryParameter> Params { get; private set; }

        /// <summary>
        /// Stamps local time at construction.
        /// </summary>
        public ExtendedHistoryItem(IEnumerable<ExtendedHistoryParameter> collection)
        {
            Params = new List<ExtendedHistoryParameter>(collection);            
            TimeStamp = System.DateTime.Now;
        }

        public ExtendedHistoryItem(IEnumerable<ExtendedHistoryParameter> collection, DateTime timeStamp)
        {
            Params = new List<ExtendedHistoryParameter>(collection);
            TimeStamp = timeStamp;
        }

        /// <summary>
        /// The copy gets a new list but shares the same ExtendedHistoryParameter objects and their
        /// ushort arrays, so a Name change shows in both.
        /// </summary>
        public object Clone()
        {
            return new ExtendedHistoryItem(new List<ExtendedHistoryParameter>(Params), TimeStamp);
        }
    }

    public class ExtendedHistoryParameter
    {
        public string Name { get; set; }
        public ushort[] Value { get; }

        public ExtendedHistoryParameter (string name, ushort[] value)
        {
            Name = name;
            Value = value;
        }
    }
}
