/*
 * Describes one drive-module compatibility group: a trimmed address and a list of module numbers
 * exposed for XML through the list property. UpdateFinder.FindParameterSets removes quotes from
 * each entry and tests it as a substring of the current module string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FeuuData.DataObjects
{
    [System.Serializable]
    public class CompatibleDriveModule
    {
        [NonSerialized]
        private string _CompatibleDriveModuleAddress = string.Empty;
        [NonSerialized]
        private List<string> _CompatibleDriveModules = new List<string>();

        public CompatibleDriveModule() { }

        public CompatibleDriveModule(string Address, string DriveModuleNumbers)
        {
            _CompatibleDriveModuleAddress = Address.Trim();
            // Goes through the write-only property, so the string is split on commas and each
            // piece is trimmed and appended to the list.
            CompatibleDriveModules = DriveModuleNumbers.Trim();
        }

        [XmlElement("Address")]
        public string Address { get { return _CompatibleDriveModuleAddress; } set { _CompatibleDriveModuleAddress = value.Trim(); } }

        [XmlElement("CompatibleDriveModulesList")]
        public List<string> CompatibleDriveModulesList { get { return _CompatibleDriveModules; } set { _CompatibleDriveModules = value; } }

        public string CompatibleDriveModules { set { foreach (string num in value.Split(',')) { _CompatibleDriveModules.Add(num.Trim()); } } }

        /// <summary>
        /// Comma-joined with no spaces; an empty list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            return string.Join(",", _CompatibleDriveModules);
        }
    }
}
