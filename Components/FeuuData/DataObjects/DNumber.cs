/*
 * Carries one number-and-issue record tied to an equipment id and a generation id, along with its
 * own id and a time stamp. It is mapped to XML element by element through the public properties,
 * and NumberAndIssue is its only derived value.
 */
using System;
using System.Xml.Serialization;

namespace FeuuData.DataObjects
{
    public class DNumber
    {
        [NonSerialized]
        private Guid _ID;
        [NonSerialized]
        private Guid _EquipmentID;
        [NonSerialized]
        private Guid _GenerationID;
        [NonSerialized]
        private string _Number;
        [NonSerialized]
        private string _Issue;
        [NonSerialized]
        private DateTime _TimeStamp;

        public DNumber()
        { }

        /// <summary>
        /// The full form, which sets every field including ID and TimeStamp.
        /// </summary>
        public DNumber(Guid ID, Guid EquipmentID, Guid GenerationID, string Number, string Issue, DateTime TimeStamp)
        {
            _ID = ID;
            _EquipmentID = EquipmentID;
            _GenerationID = GenerationID;
            _Number = Number;
            _Issue = Issue;
            _TimeStamp = TimeStamp;
        }

        /// <summary>
        /// Leaves ID as Guid.Empty and TimeStamp as DateTime.MinValue, the default values of their
        /// types.
        /// </summary>
        public DNumber(Guid EquipmentID, Guid GenerationID, string Number, string Issue)
        {
            _EquipmentID = EquipmentID;
            _GenerationID = GenerationID;
            _Number = Number;
            _Issue = Issue;
        }

        /// <summary>
        /// Joins Number and Issue with one space, so "123" and "B" give "123 B", and a null part
        /// formats as empty. It is read-only, so XmlSerializer does not write it.
        /// </summary>
        public string NumberAndIssue { get { return string.Format("{0} {1}", _Number, _Issue); } }

        [XmlElement("ID")]
        public Guid ID { get { return _ID; } set { _ID = value; } }

        [XmlElement("EquipmentID")]
        public Guid EquipmentID { get { return _EquipmentID; } set { _EquipmentID = value; } }

        [XmlElement("GenerationID")]
        public Guid GenerationID { get { return _GenerationID; } set { _GenerationID = value; } }

        [XmlElement("Number")]
        public string Number { get { return _Number; } set { _Number = value; } }

        [XmlElement("Issue")]
        public string Issue { get { return _Issue; } set { _Issue = value; } }

        [XmlElement("TimeStamp")]
        public DateTime TimeStamp { get { return _TimeStamp; } set { _TimeStamp = value; } }
    }
}
