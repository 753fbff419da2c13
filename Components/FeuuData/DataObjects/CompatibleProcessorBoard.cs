/*
 * Describes one processor-board compatibility group: a trimmed address and a list of board
 * numbers, filled from XML through the list property or from a comma-separated string. In
 * UpdateFinder.FindParameterSets, a parameter set whose only group has an empty list here matches
 * any processor board.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FeuuData.DataObjects
{
    [System.Serializable]
    public class CompatibleProcessorBoard
    {
        [NonSerialized]
        private string _CompatibleProcessorBoardAddress = string.Empty;
        [NonSerialized]
        private List<string> _CompatibleProcessorBoardNumbers = new List<string>();

        public CompatibleProcessorBoard() { }

        public CompatibleProcessorBoard(string Address, string CompatibleProcessorBoardNumbers)
        {
            _CompatibleProcessorBoardAddress = Address.Trim();
            this.CompatibleProcessorBoardNumbers = CompatibleProcessorBoardNumbers.Trim();
        }

        [XmlElement("Address")]
        public string Address { get { return _CompatibleProcessorBoardAddress; } set { _CompatibleProcessorBoardAddress = value.Trim(); } }

        [XmlElement("CompatibleProcessorBoardList")]
        public List<string> CompatibleProcessorBoardList { get { return _CompatibleProcessorBoardNumbers; } set { _CompatibleProcessorBoardNumbers = value; } }

        /// <summary>
        /// Each comma-separated piece is trimmed and appended; earlier entries stay.
        /// </summary>
        public string CompatibleProcessorBoardNumbers { set { foreach (string num in value.Split(',')) { _CompatibleProcessorBoardNumbers.Add(num.Trim()); } } }
    }
}
