/*
 * Holds one embedded-software record as plain fields exposed through XML-named properties, plus
 * six lists of compatible items and file information. Each of those lists also has a string
 * property that converts it to and from XmlSerializer XML. Reading the string serializes the
 * current list through one of the CreateXMLData helpers, and writing a non-empty string replaces
 * the list with the deserialized one. One constructor takes the lists directly, and the other
 * takes their XML text and routes it through those string setters. Serialization failures are
 * swallowed and give an empty string, which the setters then treat as "keep the list as it is".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using FeuuDataInterfaces;
namespace FeuuData.DataObjects
{
    /// <summary>
    /// Implements InEXTEmbeddedSoftware with plain get/set properties over private fields, so every
    /// property read or write goes straight to its backing field except the six XML string
    /// properties.
    /// </summary>
    public class nEXTEmbeddedSoftware : InEXTEmbeddedSoftware
    {
        [NonSerialized]
        private Guid _ID;//Primary Key
        [NonSerialized]
        private Guid _DNumberID; // Foriegn key from Dnumber database            
        [NonSerialized]
        private string _Name;
        [NonSerialized]
        private string _Description;
        [NonSerialized]
        private string _FirmwareNumber;
        [NonSerialized]
        private string _FirmwareName;
        [NonSerialized]
        private string _GeneratedBy;
        /// <summary>
        /// Kept as text; nothing in this class parses or checks it as a date.
        /// </summary>
        [NonSerialized]
        private string _GeneratedOn;
        /// <summary>
        /// Each list field below is paired with a string field that only caches the last XML
        /// produced by the matching ...XML getter. The list is the authoritative copy, and the
        /// string is rebuilt from it on every read.
        /// </summary>
        [NonSerialized]
        private List<CompatiblePumpModel> _CompatiblePumpModelsList;
        [NonSerialized]
        private string _CompatiblePumpModelListXML;
        [NonSerialized]
        private List<CompatibleProcessorBoard> _CompatibleProcessorBoardList;
        [NonSerialized]
        private string _CompatibleProcessorBoardListXML;
        [NonSerialized]
        private List<CompatibleBootLoader> _CompatibleBootLoaderList;
        [NonSerialized]
        private string _CompatibleBootLoaderListXML;
        [NonSerialized]
        private List<CompatibleDriveFirmware> _CompatibleDriveFirmwareList;
        [NonSerialized]
        private string _CompatibleDriveFirmwareListXML;
        [NonSerialized]
        private List<CompatibleDriveModule> _CompatibleDriveModuleList;
        [NonSerialized]
        private string _CompatibleDriveModuleListXML;
        [NonSerialized]
        private List<FileInformation> _fileInformationList;
        [NonSerialized]
        private string _fileInformationListXML;
        [NonSerialized]
        private string _FileCRC;
        [NonSerialized]
        private bool _ReleaseVersion;
        [NonSerialized]
        private bool _CurrentReleaseVersion;
        [NonSerialized]
        private Guid _HeaderFileLink;
        [NonSerialized]
        private Guid _BinFileLink;
        [NonSerialized]
        private Guid _DatFileLink;
        /// <summary>
        /// Neither parameterized constructor sets _TimeStamp or _ID, so they stay DateTime.MinValue
        /// and Guid.Empty until their properties are assigned.
        /// </summary>
        [NonSerialized]
        private DateTime _TimeStamp;

        /// <summary>
        /// Leaves every reference field null and every Guid empty. A public parameterless
        /// constructor is what XmlSerializer needs to create instances when deserializing.
        /// </summary>
        public nEXTEmbeddedSoftware()
        {
        }
        /// <summary>
        /// Stores the given list references as they are, so later changes to a caller's list show
        /// up in this object and the reverse. A null list stays null and makes ToString throw.
        /// </summary>
        public nEXTEmbeddedSoftware(Guid DNumberID, string Name, string Description, string FirmwareNumber, string FirmwareName, string GeneratedBy, string GeneratedOn, List<CompatiblePumpModel> CompatiblePumpModelList, List<CompatibleProcessorBoard> CompatibleProcessorBoardList, List<CompatibleBootLoader> CompatibleBootLoaderList, List<CompatibleDriveFirmware> CompatibleDriveFirmwareList, List<CompatibleDriveModule> CompatibleDriveModuleList, List<FileInformation> FileInformationList, string FileCRC, bool ReleaseVersion, bool CurrentReleaseVersion, Guid HeaderFileLink, Guid BinFileLink, Guid DatFileLink)
        {
            this._DNumberID = DNumberID;
            this._Name = Name;
            this._Description = Description;
            this._FirmwareNumber = FirmwareNumber;
            this._FirmwareName = FirmwareName;
            this._GeneratedBy = GeneratedBy;
            this._GeneratedOn = GeneratedOn;
            this._CompatiblePumpModelsList = CompatiblePumpModelList;
            this._CompatibleProcessorBoardList = CompatibleProcessorBoardList;
            this._CompatibleBootLoaderList = CompatibleBootLoaderList;
            this._CompatibleDriveFirmwareList = CompatibleDriveFirmwareList;
            this._CompatibleDriveModuleList = CompatibleDriveModuleList;
            this._fileInformationList = FileInformationList;
            this._FileCRC = FileCRC;
            this._ReleaseVersion = ReleaseVersion;
            this._CurrentReleaseVersion = CurrentReleaseVersion;
            this._HeaderFileLink = HeaderFileLink;
            this._BinFileLink = BinFileLink;
            this._DatFileLink = DatFileLink;
        }
        
        /// <summary>
        /// Fills the lists from XML text by assigning through the ...XML setters rather than the
        /// fields, so each string is deserialized here. A null or empty string leaves that list
        /// null. Malformed XML makes XmlSerializer throw InvalidOperationException out of the
        /// constructor.
        /// </summary>
        public nEXTEmbeddedSoftware(Guid DNumberID, string Name, string Description, string FirmwareNumber, string FirmwareName, string GeneratedBy, string GeneratedOn, string CompatiblePumpModelListXMLData, string CompatibleProcessorBoardListXMLData, string CompatibleBootLoaderListXMLData, string CompatibleDriveFirmwareListXMLData, string CompatibleDriveModuleListXMLData, string FileInformationListXMLData, string FileCRC, bool ReleaseVersion, bool CurrentReleaseVersion, Guid HeaderFileLink, Guid BinFileLink, Guid DatFileLink)
        {
            this._DNumberID = DNumberID;
            this._Name = Name;
            this._Description = Description;
            this._FirmwareNumber = FirmwareNumber;
            this._FirmwareName = FirmwareName;
            this._GeneratedBy = GeneratedBy;
            this._GeneratedOn = GeneratedOn;
            this.CompatiblePumpModelListXML = CompatiblePumpModelListXMLData;
            this.CompatibleProcessorBoardListXML = CompatibleProcessorBoardListXMLData;
            this.CompatibleBootLoaderListXML = CompatibleBootLoaderListXMLData;
            this.CompatibleDriveFirmwareListXML = CompatibleDriveFirmwareListXMLData;
            this.CompatibleDriveModuleListXML = CompatibleDriveModuleListXMLData;
            this.FileInformationListXML = FileInformationListXMLData;
            this._FileCRC = FileCRC;
            this._ReleaseVersion = ReleaseVersion;
            this._CurrentReleaseVersion = CurrentReleaseVersion;
            this._HeaderFileLink = HeaderFileLink;
            this._BinFileLink = BinFileLink;
            this._DatFileLink = DatFileLink;
        }
        /// <summary>
        /// Joins name, description and firmware number with slashes, then the drive-firmware and
        /// drive-module items, each comma-separated. For example, Name "A", Description "B",
        /// FirmwareNumber "7", firmware items printing "x" and "y", and one module printing "m"
        /// give "A/B/7/FW:x,y/MD:m".
        /// </summary>
        public override string ToString()
        {
            // Enumerable.Select throws ArgumentNullException when the list is null, so both drive
            // lists must be set before calling ToString. Empty lists just give "FW:" or "MD:" with
            // nothing after.
            var cfl = CompatibleDriveFirmwareList.Select(cf => cf.ToString()).ToList();

            var cml = CompatibleDriveModuleList.Select(cf => cf.ToString()).ToList();

            return string.Format("{0}/{1}/{2}/FW:{3}/MD:{4}", Name, Description, FirmwareNumber, string.Join(",", cfl.ToList()), string.Join(",", cml.ToList()));

        }
        /// <summary>
        /// Each XmlElement name below is spelled out and equals its property name, so renaming a
        /// property does not change the XML element it maps to.
        /// </summary>
        [XmlElement("ID")]
        public Guid ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }
        [XmlElement("DNumberID")]
        public Guid DNumberID
        {
            get { return this._DNumberID; }
            set { this._DNumberID = value; }
        }
        [XmlElement("Name")]
        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }
        [XmlElement("Description")]
        public string Description
        {
            get { return this._Description; }
            set { this._Description = value; }
        }
        [XmlElement("FirmwareNumber")]
        public string FirmwareNumber
        {
            get { return this._FirmwareNumber; }
            set { this._FirmwareNumber = value; }
        }
        [XmlElement("FirmwareName")]
        public string FirmwareName
        {
            get { return this._FirmwareName; }
            set { this._FirmwareName = value; }
        }
        [XmlElement ("GeneratedBy")]
        public string GeneratedBy
        {
            get { return this._GeneratedBy; }
            set { this._GeneratedBy = value; }
        }
        [XmlElement("GeneratedOn")]
        public string GeneratedOn
        {
            get { return this._GeneratedOn; }
            set { this._GeneratedOn = value; }
        }
        /// <summary>
        /// XmlElement on a List property makes XmlSerializer write each item as a repeated element
        /// of this name with no wrapping element. The getter hands out the live list, not a copy.
        /// </summary>
        [XmlElement("CompatiblePumpModelList")]
        public List<CompatiblePumpModel> CompatiblePumpModelList
        {
            get { return this._CompatiblePumpModelsList; }
            set { this._CompatiblePumpModelsList = value; }
        }
        [XmlElement("CompatibleProcessorBoardList")]
        public List<CompatibleProcessorBoard> CompatibleProcessorBoardList
        {
            get { return this._CompatibleProcessorBoardList; }
            set { this._CompatibleProcessorBoardList = value; }
        }
        [XmlElement("CompatibleBootLoaderList")]
        public List<CompatibleBootLoader> CompatibleBootLoaderList
        {
            get { return this._CompatibleBootLoaderList; }
            set { this._CompatibleBootLoaderList = value; }
        }
        [XmlElement("CompatibleDriveFirmwareList")]
        public List<CompatibleDriveFirmware> CompatibleDriveFirmwareList
        {
            get { return this._CompatibleDriveFirmwareList; }
            set { this._CompatibleDriveFirmwareList = value; }
        }
        [XmlElement("CompatibleDriveModuleList")]
        public List<CompatibleDriveModule> CompatibleDriveModuleList
        {
            get { return this._CompatibleDriveModuleList; }
            set { this._CompatibleDriveModuleList = value; }
        }
        [XmlElement("FileInformationList")]
        public List<FileInformation> FileInformationList
        {
            get { return this._fileInformationList; }
            set { this._fileInformationList = value; }
        }
        [XmlElement("FileCRC")]
        public string FileCRC
        {
            get { return this._FileCRC; }
            set { this._FileCRC = value; }
        }
        [XmlElement("ReleaseVersion")]
        public bool ReleaseVersion
        {
            get { return this._ReleaseVersion; }
            set { this._ReleaseVersion = value; }
        }
        [XmlElement("CurrentReleaseVersion")]
        public bool CurrentReleaseVersion
        {
            get { return this._CurrentReleaseVersion; }
            set { this._CurrentReleaseVersion = value; }
        }
        [XmlElement("HeaderFileLink")]
        public Guid HeaderFileLink
        {
            get { return this._HeaderFileLink; }
            set { this._HeaderFileLink = value; }
        }
        [XmlElement("BinFileLink")]
        public Guid BinFileLink
        {
            get { return this._BinFileLink; }
            set { this._BinFileLink = value; }
        }
        [XmlElement("DatFileLink")]
        public Guid DatFileLink
        {
            get { return this._DatFileLink; }
            set { this._DatFileLink = value; }
        }
        [XmlElement("TimeStamp")]
        public DateTime TimeStamp
        {
            get { return this._TimeStamp; }
            set { this._TimeStamp = value; }
        }
        /// <summary>
        /// Reading re-serializes the current list each time, so the text always matches the list.
        /// This getter uses the generic CreateXMLData&lt;T&gt;, while the other five ...XML getters
        /// bind to the type-specific overloads.
        /// </summary>
        public string CompatiblePumpModelListXML
        {
            get
            {
                _CompatiblePumpModelListXML = CreateXMLData<CompatiblePumpModel>(this._CompatiblePumpModelsList);
                return _CompatiblePumpModelListXML;
            }
            set
            {
                // A null or empty value leaves the existing list untouched. Otherwise the whole list
                // is replaced by the deserialized one.
                if (!string.IsNullOrEmpty(value))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(List<CompatiblePumpModel>));
                    this._CompatiblePumpModelsList = (List<CompatiblePumpModel>)ser.Deserialize(new StringReader(value));
                } 
            }
        }
        public string CompatibleProcessorBoardListXML
        {
            get
            {
                // C# overload resolution prefers the non-generic
                // CreateXMLData(List<CompatibleProcessorBoard>) over the generic one for this
                // argument. Both do the same steps.
                _CompatibleProcessorBoardListXML = CreateXMLData(this._CompatibleProcessorBoardList);
                return _CompatibleProcessorBoardListXML;
            }
            set
            {
                // As with the pump models, a null or empty string keeps the current list. An
                // invalid document makes Deserialize throw InvalidOperationException to the
                // caller.
                if (!string.IsNullOrEmpty(value))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(List<CompatibleProcessorBoard>));
                    this._CompatibleProcessorBoardList = (List<CompatibleProcessorBoard>)ser.Deserialize(new StringReader(value));
                }
            }
        }
        public string CompatibleBootLoaderListXML
        {
            get
            {
                _CompatibleBootLoaderListXML = CreateXMLData(this._CompatibleBootLoaderList);
                return _CompatibleBootLoaderListXML;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(List<CompatibleBootLoader>));
                    // Assigns through the CompatibleBootLoaderList property instead of the field.
                    // That setter only stores the field, so the effect matches the sibling
                    // setters.
                    this.CompatibleBootLoaderList = (List<CompatibleBootLoader>)ser.Deserialize(new StringReader(value));
                }
            }
        }
        public string CompatibleDriveFirmwareListXML
        {
            get
            {
                _CompatibleDriveFirmwareListXML = CreateXMLData(this._CompatibleDriveFirmwareList);
                return _CompatibleDriveFirmwareListXML;
            }
            set
            {
                // A non-empty value discards the whole current firmware list, even if the new XML
                // holds fewer items.
                if (!string.IsNullOrEmpty(value))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(List<CompatibleDriveFirmware>));
                    this._CompatibleDriveFirmwareList = (List<CompatibleDriveFirmware>)ser.Deserialize(new StringReader(value));
                }
            }
        }
        public string CompatibleDriveModuleListXML
        {
            get 
            {
                _CompatibleDriveModuleListXML = CreateXMLData(this._CompatibleDriveModuleList);
                return _CompatibleDriveModuleListXML;
            }
            set
            {
                // Deserializes into a new list object, so references previously obtained from
                // CompatibleDriveModuleList keep pointing at the old list.
                if (!string.IsNullOrEmpty(value))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(List<CompatibleDriveModule>));
                    this._CompatibleDriveModuleList = (List<CompatibleDriveModule>)ser.Deserialize(new StringReader(value));
                }
            }
        }
        public string FileInformationListXML
        {
            get 
            {
                // If serialization fails, this returns an empty string. Assigning that back to
                // FileInformationListXML then leaves the file list unchanged.
                _fileInformationListXML = CreateXMLData(this._fileInformationList);
                return _fileInformationListXML;
            }
            set
            {
                // Deserialization creates each FileInformation through XmlSerializer, so only its
                // publicly serializable members are restored.
                if (!string.IsNullOrEmpty(value))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(List<FileInformation>));
                    this._fileInformationList = (List<FileInformation>)ser.Deserialize(new StringReader(value));
                }   
            }
        }
        /// <summary>
        /// Serializes any list type to an XML string in memory and returns string.Empty on any
        /// failure. It is shared only by the pump-model getter.
        /// </summary>
        private string CreateXMLData<T>(List<T> XmlData)
        {
            String XmlizedString = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<T>));
                MemoryStream memoryStream = new MemoryStream();
                // XmlSerializer writes the document to the stream and leaves the position at its
                // end, which is why GetStringFromStream rewinds before reading.
                xs.Serialize(memoryStream, XmlData);
                // GetStringFromStream disposes its reader, which also closes memoryStream, so the
                // stream cannot be used after this call.
                XmlizedString = GetStringFromStream(memoryStream);
                memoryStream.Close();
            }
            catch (Exception) { }
            return XmlizedString;
        }
        /// <summary>
        /// Same steps as the generic version, fixed to List&lt;CompatibleProcessorBoard&gt;. It is
        /// chosen by CompatibleProcessorBoardListXML.
        /// </summary>
        private string CreateXMLData(List<CompatibleProcessorBoard> XmlData)
        {
            String XmlizedString = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<CompatibleProcessorBoard>));
                MemoryStream memoryStream = new MemoryStream();
                xs.Serialize(memoryStream, XmlData);
                XmlizedString = GetStringFromStream(memoryStream);
                memoryStream.Close();
            }
            catch (Exception) { }
            return XmlizedString;
        }
        /// <summary>
        /// Boot-loader counterpart used by CompatibleBootLoaderListXML, with the same empty-string
        /// result on failure.
        /// </summary>
        private string CreateXMLData(List<CompatibleBootLoader> XmlData)
        {
            String XmlizedString = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<CompatibleBootLoader>));
                MemoryStream memoryStream = new MemoryStream();
                xs.Serialize(memoryStream, XmlData);
                XmlizedString = GetStringFromStream(memoryStream);
                memoryStream.Close();
            }
            catch (Exception) { }
            return XmlizedString;
        }
        /// <summary>
        /// Drive-firmware counterpart used by CompatibleDriveFirmwareListXML, with the same
        /// empty-string result on failure.
        /// </summary>
        private string CreateXMLData(List<CompatibleDriveFirmware> XmlData)
        {
            String XmlizedString = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<CompatibleDriveFirmware>));
                MemoryStream memoryStream = new MemoryStream();
                xs.Serialize(memoryStream, XmlData);
                XmlizedString = GetStringFromStream(memoryStream);
                memoryStream.Close();
            }
            catch (Exception) { }
            return XmlizedString;
        }
        /// <summary>
        /// Drive-module counterpart used by CompatibleDriveModuleListXML, with the same
        /// empty-string result on failure.
        /// </summary>
        private string CreateXMLData(List<CompatibleDriveModule> XmlData)
        {
            String XmlizedString = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<CompatibleDriveModule>));
                MemoryStream memoryStream = new MemoryStream();
                xs.Serialize(memoryStream, XmlData);
                XmlizedString = GetStringFromStream(memoryStream);
                memoryStream.Close();
            }
            catch (Exception) { }
            return XmlizedString;
        }
        /// <summary>
        /// File-information counterpart used by FileInformationListXML, with the same empty-string
        /// result on failure.
        /// </summary>
        private string CreateXMLData(List<FileInformation> XmlData)
        {
            String XmlizedString = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<FileInformation>));
                MemoryStream memoryStream = new MemoryStream();
                xs.Serialize(memoryStream, XmlData);
                XmlizedString = GetStringFromStream(memoryStream);
                memoryStream.Close();
            }
            catch (Exception) {}
            return XmlizedString;
        }
        /// <summary>
        /// Reads the whole stream from its start as text. Disposing the reader at the end of the
        /// using block also closes the stream passed in.
        /// </summary>
        private string GetStringFromStream(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
            {
                // Without this rewind, ReadToEnd would start at the end and return an empty
                // string. Setting it after creating the reader still works because the reader has
                // not buffered anything yet.
                stream.Position = 0;
                return reader.ReadToEnd();
            }
        }
    }


}
