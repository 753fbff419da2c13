/*
 * Pairs a file type id with a type name and a time stamp, implements IFileType and maps to XML
 * through the public properties, where the id is written as FileTypeGuid.
 */
using FeuuDataInterfaces;
using System;
using System.Xml.Serialization;

namespace FeuuData.DataObjects
{
    [System.Serializable]
    public class FileType : IFileType
    {
        [NonSerialized]
        private Guid _ID;
        [NonSerialized]
        private string _Type;
        [NonSerialized]
        private DateTime _TimeStamp;

        [XmlElement("FileTypeGuid")]
        public Guid ID { get { return _ID; } set { _ID = value; } }

        [XmlElement("Type")]
        public string Type { get { return _Type; } set { _Type = value; } }

        [XmlElement("TimeStamp")]
        public DateTime TimeStamp { get { return _TimeStamp; } set { _TimeStamp = value; } }

        public FileType() { }

        /// <summary>
        /// Sets ID to Guid.Empty explicitly, the same value the default would give.
        /// </summary>
        public FileType(string Type)
        {
            _ID = Guid.Empty;
            _Type = Type;
        }

        public FileType(Guid ID, string Type)
        {
            _ID = ID;
            _Type = Type;
        }

        /// <summary>
        /// Only this constructor sets TimeStamp; the others leave it at DateTime.MinValue.
        /// </summary>
        public FileType(Guid ID, string Type, DateTime TimeStamp)
        {
            _ID = ID;
            _Type = Type;
            _TimeStamp = TimeStamp;
        }
    }
}
