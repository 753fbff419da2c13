/*
 * Holds a file's name, number and CRC as strings, each mapped to an XML element of the same name;
 * all three start as string.Empty.
 */
using System;
using System.Xml.Serialization;

namespace FeuuData.DataObjects
{
    [System.Serializable]
    public class FileInformation
    {
        [NonSerialized]
        private string _FileName = string.Empty;
        [NonSerialized]
        private string _FileNumber = string.Empty;
        [NonSerialized]
        private string _FileCRC = string.Empty;
        
        public FileInformation() { }

        /// <summary>
        /// Stores the values as given, without the trimming the Compatible constructors apply, so a
        /// null is kept as null.
        /// </summary>
        public FileInformation(string FileName, string FileNumber, string FileCRC)
        {
            _FileName = FileName;
            _FileNumber = FileNumber;
            _FileCRC = FileCRC;
        }

        [XmlElement("FileName")]
        public string FileName { get { return _FileName; } set { _FileName = value; } }

        [XmlElement("FileNumber")]
        public string FileNumber { get { return _FileNumber; } set { _FileNumber = value; } }

        [XmlElement("FileCRC")]
        public string FileCRC { get { return _FileCRC; } set { _FileCRC = value; } }
    }
}
