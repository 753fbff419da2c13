/*
 * Holds one stored file: its id, a file type id, a name, the raw bytes, a checksum string and a
 * time stamp, mapped to XML through the public properties. The two constructors differ only in
 * whether the id is supplied.
 */
using System;
using System.Xml.Serialization;

namespace FeuuData.DataObjects
{
    public class FileData
    {
        private Guid _ID;
        private Guid _FileTypeGuid;
        private string _FileName;
        private byte[] _Data;
        private string _Checksum;
        private DateTime _TimeStamp;

        [XmlElement("GUID")]
        public Guid GUID { get { return _ID; } set { _ID = value; } }

        /// <summary>
        /// The attributes fix the XML element names, and some differ from the property names, so
        /// changing them changes which XML is read and written.
        /// </summary>
        [XmlElement("FuleTypeGUID")]
        public Guid FileTypeGuid { get { return _FileTypeGuid; } set { _FileTypeGuid = value; } }

        [XmlElement("FuleName")]
        public string FileName { get { return _FileName; } set { _FileName = value; } }

        /// <summary>
        /// XmlSerializer writes a byte array as base64 text.
        /// </summary>
        [XmlElement("Data")]
        public byte[] Data { get { return _Data; } set { _Data = value; } }

        [XmlElement("CheckSum")]
        public string CheckSum { get { return _Checksum; } set { _Checksum = value; } }

        [XmlElement("TimeStamp")]
        public DateTime TimeStamp { get { return _TimeStamp; } set { _TimeStamp = value; } }

        public FileData() { }

        /// <summary>
        /// Without an ID argument GUID stays Guid.Empty. Neither constructor sets TimeStamp, and
        /// the byte array is kept by reference.
        /// </summary>
        public FileData(Guid FileTypeGuid, string FileName, Byte[] Data, string Checksum)
        {
            _FileTypeGuid = FileTypeGuid;
            _FileName = FileName;
            _Data = Data;
            _Checksum = Checksum;
        }

        public FileData(Guid ID, Guid FileTypeGuid, string FileName, Byte[] Data, string Checksum)
        {
            _ID = ID;
            _FileTypeGuid = FileTypeGuid;
            _FileName = FileName;
            _Data = Data;
            _Checksum = Checksum;
        }
    }
}
