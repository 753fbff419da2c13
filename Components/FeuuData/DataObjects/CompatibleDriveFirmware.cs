/*
 * Describes one drive-firmware compatibility group: a trimmed address and a list of firmware
 * numbers, mapped to XML through the public properties. A comma-separated string given to the
 * constructor or to the write-only setter is split, trimmed and appended. ToString turns the list
 * back into one comma-joined string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FeuuData.DataObjects
{
    [System.Serializable]
    public class CompatibleDriveFirmware
    {
        [NonSerialized]
        private string _CompatibleDriveFirmwareAddress = string.Empty;
        [NonSerialized]
        private List<string> _CompatibleDriveFirmwareNumbers = new List<string>();

        public CompatibleDriveFirmware() { }

        public CompatibleDriveFirmware(string Address, string CompatibleDriveFirmwareNumbers)
        {
            _CompatibleDriveFirmwareAddress = Address.Trim();
            this.CompatibleDriveFirmwareNumbers = CompatibleDriveFirmwareNumbers.Trim();
        }

        [XmlElement("Address")]
        public string Address { get { return _CompatibleDriveFirmwareAddress; } set { _CompatibleDriveFirmwareAddress = value.Trim(); } }

        [XmlElement("CompatibleDriveFirmware")]
        public List<string> CompatibleDriveFirmwareList { get { return _CompatibleDriveFirmwareNumbers; } set { _CompatibleDriveFirmwareNumbers = value; } }

        /// <summary>
        /// Splitting "A, B" appends "A" and "B". An empty string appends one empty entry, and a
        /// null value throws before anything is added.
        /// </summary>
        public string CompatibleDriveFirmwareNumbers { set { foreach (string num in value.Split(',')) { _CompatibleDriveFirmwareNumbers.Add(num.Trim()); } } }

        /// <summary>
        /// Joins with a bare comma, so input "A, B" comes back as "A,B".
        /// </summary>
        public override string ToString()
        {
            return string.Join(",", _CompatibleDriveFirmwareNumbers);
        }
    }
}
