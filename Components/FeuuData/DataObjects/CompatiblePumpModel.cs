/*
 * Describes one pump-model compatibility group: a trimmed address and a list of pump model
 * numbers. UpdateFinder.FindFirmware returns the first firmware set that has any entry here
 * contained in the pump id string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FeuuData.DataObjects
{
    [System.Serializable]
    public class CompatiblePumpModel
    {
        [NonSerialized]
        private string _compatiblePumpModelAddress = string.Empty;
        [NonSerialized]
        private List<string> _compatiblePumpModelNumbers = new List<string>();

        public CompatiblePumpModel()
        {
        }

        public CompatiblePumpModel(string address, string compatiblePumpModelNumbers)
        {
            _compatiblePumpModelAddress = address.Trim();
            this.CompatiblePumpModelNumbers = compatiblePumpModelNumbers.Trim();
        }

        [XmlElement("Address")]
        public string Address { get { return _compatiblePumpModelAddress; } set { _compatiblePumpModelAddress = value.Trim(); } }

        [XmlElement("CompatiblePumpModelList")]
        public List<string> CompatiblePumpModelList { get { return _compatiblePumpModelNumbers; } set { _compatiblePumpModelNumbers = value; } }

        /// <summary>
        /// Gives the same result as the other Compatible setters: split on commas, trim every piece
        /// and append them all at once. A null value throws before anything is added.
        /// </summary>
        public string CompatiblePumpModelNumbers { set { _compatiblePumpModelNumbers.AddRange(Array.ConvertAll<string, string>(value.Split(','), s => s.Trim())); } }
    }
}
