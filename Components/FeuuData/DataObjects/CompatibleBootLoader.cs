/*
 * Describes one bootloader compatibility group: an address string and a list of bootloader
 * numbers. The list is filled either directly through the XML-mapped list property, or by passing
 * a comma-separated string to the constructor or to the write-only setter, which splits it, trims
 * each piece and appends it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FeuuData.DataObjects
{
    [System.Serializable]
    public class CompatibleBootLoader
    {
        [NonSerialized]
        private string _CompatibleBootLoaderAddress = string.Empty;
        [NonSerialized]
        private List<string> _CompatibleBootLoaderNumbers = new List<string>();

        public CompatibleBootLoader() { }

        public CompatibleBootLoader(string Address, string CompatibleBootLoaderNumbers)
        {
            _CompatibleBootLoaderAddress = Address.Trim();
            this.CompatibleBootLoaderNumbers = CompatibleBootLoaderNumbers.Trim();
        }

        [XmlElement("Address")]
        public string Address { get { return _CompatibleBootLoaderAddress; } set { _CompatibleBootLoaderAddress = value.Trim(); } }

        [XmlElement("CompatibleBootLoaderList")]
        public List<string> CompatibleBootLoaderList { get { return _CompatibleBootLoaderNumbers; } set { _CompatibleBootLoaderNumbers = value; } }

        /// <summary>
        /// Appends without clearing, so repeated calls add to the existing list. It has no getter,
        /// so XmlSerializer skips it.
        /// </summary>
        public string CompatibleBootLoaderNumbers { set { foreach (string num in value.Split(',')) { _CompatibleBootLoaderNumbers.Add(num.Trim()); } } }
    }
}
