/*
 * Holds one parameter set's description: its number, name, author and generation date, a link to a
 * file record and a timestamp, along with four lists of compatible pump models, processor boards,
 * drive firmware and drive modules. Each list has a string companion that serializes it to XML
 * with XmlSerializer on every read and replaces it by deserializing on every non-empty write, so
 * the lists can travel as plain strings. Part number and issue letter are never stored but parsed
 * from the parameter set name on each read, and ToString joins the firmware and module lists into
 * one summary line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FeuuDataInterfaces;
using System.Xml;
using System.Xml.Serialization;

namespace FeuuData.DataObjects
{
    public class nEXTParameterInformation: InEXTParameterInformation
    {
        /// <summary>
        /// NonSerialized only affects runtime binary serialization; XmlSerializer ignores private
        /// fields and works through the public read/write properties below.
        /// </summary>
        [NonSerialized()] private Guid _ID;
        [NonSerialized()] private Guid _FileDataID;
        [NonSerialized()] private string _ParameterSetNumber;
        [NonSerialized()] private string _ParameterSetName;
        [NonSerialized()] private string _GeneratedBy;
        [NonSerialized()] private string _GeneratedOn;
        [NonSerialized()] private List<CompatiblePumpModel> _CompatiblePumpModelList;
        [NonSerialized()] private List<CompatibleProcessorBoard> _CompatibleProcessorBoardList;
        [NonSerialized()] private List<CompatibleDriveFirmware> _CompatibleDriveFirmwareList;
        [NonSerialized()] private List<CompatibleDriveModule> _CompatibleDriveModuleList;
        /// <summary>
        /// These four strings hold the last XML produced by the matching getter; each read
        /// overwrites them, and the setters never write them.
        /// </summary>
        [NonSerialized()] private string _CompatiblePumpModelListXML;
        [NonSerialized()] private string _CompatibleProcessorBoardListXML;
        [NonSerialized()] private string _CompatibleDriveFirmwareListXML;
        [NonSerialized()] private string _CompatibleDriveModuleListXML;
        [NonSerialized()] private DateTime _TimeStamp;
        /// <summary>
        /// A public parameterless constructor is what XmlSerializer needs to create instances;
        /// every list stays null here until assigned.
        /// </summary>
        public nEXTParameterInformation()
        {

        }
        /// <summary>
        /// The list arguments are stored by reference, so later changes the caller makes to those
        /// lists show up in this object.
        /// </summary>
        public nEXTParameterInformation(Guid ID, Guid FileDataID, string ParameterSetNumber, string ParameterSetName, string GeneratedBy,
            string GeneratedOn, List<CompatiblePumpModel> CompatiblePumpModelList, List<CompatibleProcessorBoard> CompatibleProcessorBoardList,
             List<CompatibleDriveFirmware> CompatibleDriveFirmwareList, List<CompatibleDriveModule> CompatibleDriveModuleList, bool BoosternEXT, bool MainnEXT, int GenerationNumber, DateTime TimeStamp)
        {
            _ID = ID;
            _FileDataID = FileDataID;
            _ParameterSetNumber = ParameterSetNumber;
            _ParameterSetName = ParameterSetName;
            _GeneratedBy = GeneratedBy;
            _GeneratedOn = GeneratedOn;
            _CompatiblePumpModelList = CompatiblePumpModelList;
            _CompatibleProcessorBoardList = CompatibleProcessorBoardList;
            _CompatibleDriveFirmwareList = CompatibleDriveFirmwareList;
            _CompatibleDriveModuleList = CompatibleDriveModuleList;
            _TimeStamp = TimeStamp;
        }
        /// <summary>
        /// Each XML argument goes through its property setter, so a null or empty string leaves
        /// that list null and malformed XML throws out of the constructor.
        /// </summary>
        public nEXTParameterInformation(Guid ID, Guid FileDataID, string ParameterSetNumber, string ParameterSetName, string GeneratedBy,
            string GeneratedOn, string ComaptiblePumpModelListXMLData, string CompatibleProcessorBoardListXMLData,
             string CompatibleDriveFirmwareListXMLData, string CompatibleDriveModuleListXMLData, bool BoosternEXT, bool MainnEXT, int GenerationNumber, DateTime Timestamp)
        {
            _ID = ID;
            _FileDataID = FileDataID;
            _ParameterSetNumber = ParameterSetNumber;
            _ParameterSetName = ParameterSetName;
            _GeneratedBy = GeneratedBy;
            _GeneratedOn = GeneratedOn;
            this.CompatiblePumpModelListXML = ComaptiblePumpModelListXMLData;
            this.CompatibleProcessorBoardListXML = CompatibleProcessorBoardListXMLData;
            this.CompatibleDriveFirmwareListXML = CompatibleDriveFirmwareListXMLData;
            this.CompatibleDriveModuleListXML = CompatibleDriveModuleListXMLData;
            _TimeStamp = Timestamp;
        }
        /// <summary>
        /// ID and TimeStamp are not set here, so they stay Guid.Empty and DateTime.MinValue until
        /// assigned.
        /// </summary>
        public nEXTParameterInformation(Guid FileDataID, string ParameterSetNumber, string ParameterSetName, string GeneratedBy,
            string GeneratedOn, List<CompatiblePumpModel> CompatiblePumpModelList, List<CompatibleProcessorBoard> CompatibleProcessorBoardList,
             List<CompatibleDriveFirmware> CompatibleDriveFirmwareList, List<CompatibleDriveModule> CompatibleDriveModuleList)
        {
            _FileDataID = FileDataID;
            _ParameterSetNumber = ParameterSetNumber;
            _ParameterSetName = ParameterSetName;
            _GeneratedBy = GeneratedBy;
            _GeneratedOn = GeneratedOn;
            _CompatiblePumpModelList = CompatiblePumpModelList;
            _CompatibleProcessorBoardList = CompatibleProcessorBoardList;
            _CompatibleDriveFirmwareList = CompatibleDriveFirmwareList;
            _CompatibleDriveModuleList = CompatibleDriveModuleList;

        }
        /// <summary>
        /// Fills the lists from XML through the setters, with the same null, empty and
        /// malformed-input behaviour as the other XML constructor.
        /// </summary>
        public nEXTParameterInformation(Guid FileDataID, string ParameterSetNumber, string ParameterSetName, string GeneratedBy,
            string GeneratedOn, string CompatiblePumpModelListXMLData, string CompatibleProcessorBoardListXMLData,
             string CompatibleDriveFirmwareListXMLData, string CompatibleDriveModuleListXMLData)
        {
            _FileDataID = FileDataID;
            _ParameterSetNumber = ParameterSetNumber;
            _ParameterSetName = ParameterSetName;
            _GeneratedBy = GeneratedBy;
            _GeneratedOn = GeneratedOn;
            this.CompatiblePumpModelListXML = CompatiblePumpModelListXMLData;
            this.CompatibleProcessorBoardListXML = CompatibleProcessorBoardListXMLData;
            this.CompatibleDriveFirmwareListXML = CompatibleDriveFirmwareListXMLData;
            this.CompatibleDriveModuleListXML = CompatibleDriveModuleListXMLData;
        }
        /// <summary>
        /// The XmlElement names fix the element names XmlSerializer writes, so renaming a property
        /// leaves the XML unchanged as long as the attribute string stays.
        /// </summary>
        [XmlElement("ID")] public Guid ID
        {
            get { return _ID; }
            set
            {
                _ID = value;
            }
        }

        [XmlElement("ParameterSetNumber")] public string ParameterSetNumber
        {
            get { return _ParameterSetNumber; }
            set
            {
                _ParameterSetNumber = value;
            }
        }
        [XmlElement("ParameterSetName")] public string ParameterSetName
        {
            get { return _ParameterSetName; }
            set
            {
                _ParameterSetName = value;
            }
        }
        [XmlElement("FileDataID")] public Guid FileDataID
        {
            get { return _FileDataID; }
            set
            {
                _FileDataID = value;
            }
        }
        [XmlElement("GeneratedBy")] public string GeneratedBy
        {
            get { return _GeneratedBy; }
            set
            {
                _GeneratedBy = value;
            }
        }
        [XmlElement("GeneratedOn")] public string GeneratedOn
        {
            get { return _GeneratedOn; }
            set
            {
                _GeneratedOn = value;
            }
        }
        [XmlElement("CompatiblePumpModelList")] public List<CompatiblePumpModel> CompatiblePumpModelList
        {
            get { return _CompatiblePumpModelList; }
            set
            {
                _CompatiblePumpModelList = value;
            }
        }
        [XmlElement("CompatibleProcessorBoardList")] public List<CompatibleProcessorBoard> CompatibleProcessorBoardList
        {
            get { return _CompatibleProcessorBoardList; }
            set
            {
                _CompatibleProcessorBoardList = value;
            }
        }
        [XmlElement("CompatibleDriveFirmwareList")] public List<CompatibleDriveFirmware> CompatibleDriveFirmwareList
        {
            get { return _CompatibleDriveFirmwareList; }
            set
            {
                _CompatibleDriveFirmwareList = value;
            }
        }
        [XmlElement("CompatibleDriveModuleList")] public List<CompatibleDriveModule> CompatibleDriveModuleList
        {
            get { return _CompatibleDriveModuleList; }
            set
            {
                _CompatibleDriveModuleList = value;
            }
        }
        /// <summary>
        /// Every read serializes the current list afresh, so the string always matches the list; if
        /// serialization throws, CreateXMLData hands back an empty string instead.
        /// </summary>
        public string CompatiblePumpModelListXML
        {
            get
            {
                _CompatiblePumpModelListXML = CreateXMLData<CompatiblePumpModel>(_CompatiblePumpModelList);
                return _CompatiblePumpModelListXML;
            }
            set
            {
                // The cached string starts as null and becomes empty only after a read whose
                // serialization failed, so this check passes until then; the other three setters
                // have no such check.
                if (_CompatiblePumpModelListXML != string.Empty)
                {
                    // A null or empty value leaves the pump model list unchanged.
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Deserialize throws InvalidOperationException on malformed XML and
                        // nothing here catches it, so whoever assigned the property sees the
                        // exception.
                        XmlSerializer mySerializer = new XmlSerializer(typeof(List<CompatiblePumpModel>));
                        _CompatiblePumpModelList = (List<CompatiblePumpModel>)mySerializer.Deserialize(new StringReader(value));
                    }
                }
            }
        }
        public string CompatibleProcessorBoardListXML
        {
            get
            {
                _CompatibleProcessorBoardListXML = CreateXMLData(_CompatibleProcessorBoardList);
                return _CompatibleProcessorBoardListXML;
            }
            set
            {
                // Only null or empty input is skipped; any other string replaces the whole list,
                // and the previous list object is dropped.
                if (!string.IsNullOrEmpty(value))
                {
                    XmlSerializer mySerializer = new XmlSerializer(typeof(List<CompatibleProcessorBoard>));
                    _CompatibleProcessorBoardList = (List<CompatibleProcessorBoard>)mySerializer.Deserialize(new StringReader(value));
                }
            }
        }
        public string CompatibleDriveFirmwareListXML
        {
            get
            {
                _CompatibleDriveFirmwareListXML = CreateXMLData(_CompatibleDriveFirmwareList);
                return _CompatibleDriveFirmwareListXML;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    XmlSerializer mySerializer = new XmlSerializer(typeof(List<CompatibleDriveFirmware>));
                    _CompatibleDriveFirmwareList = (List<CompatibleDriveFirmware>)mySerializer.Deserialize(new StringReader(value));
                }
            }
        }
        public string CompatibleDriveModuleListXML
        {
            get
            {
                _CompatibleDriveModuleListXML = CreateXMLData(_CompatibleDriveModuleList);
                return _CompatibleDriveModuleListXML;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    XmlSerializer mySerializer = new XmlSerializer(typeof(List<CompatibleDriveModule>));
                    _CompatibleDriveModuleList = (List<CompatibleDriveModule>)mySerializer.Deserialize(new StringReader(value));
                }
            }
        }
        [XmlElement("TimeStamp")] public DateTime TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                _TimeStamp = value;
            }
        }

        /// <summary>
        /// Select throws ArgumentNullException when either list is null, as after the parameterless
        /// constructor. Example: number "7", name "X", firmware items printing "1.0" and "1.1" and
        /// no modules give "7/X/FW[1.0,1.1]/MD[]".
        /// </summary>
        public override string ToString()
        {

            List<string> DriveVersions = CompatibleDriveFirmwareList.Select(cf => cf.ToString()).ToList<string>();

            var dvs = string.Join(",", DriveVersions);

            List<string> DriveModuleVersions = CompatibleDriveModuleList.Select(cf => cf.ToString()).ToList<string>();

            var dms = string.Join(",", DriveModuleVersions);

            return string.Format("{0}/{1}/FW[{2}]/MD[{3}]", ParameterSetNumber, ParameterSetName, dvs, dms);
        }

        public string Issue
        {
            get
            { return this.GetIssue(); }
        }

        public string PartNumber
        {
            get
            { return this.GetPartNumber(); }
        }

        /// <summary>
        /// Strips double quotes and outer spaces, then takes a leading capital D plus any digits
        /// right after it. A name of D12345 B, quoted or not, gives D12345; a lone D gives D; a
        /// name not starting with capital D gives an empty string because a failed Match has an
        /// empty Value. A null name throws.
        /// </summary>
        private string GetPartNumber()
        {
            var pnkey = ParameterSetName.Replace("\"", string.Empty).Trim();
            var pnm = Regex.Match(pnkey, "^[D]\\d*");
            return pnm.Value;
        }

        /// <summary>
        /// An empty or whitespace-only name yields an empty string, and a null name throws at Trim.
        /// </summary>
        private string GetIssue()
        {
            if (string.IsNullOrEmpty(ParameterSetName.Trim()))
                return string.Empty;

            string topic = ParameterSetName.Replace("\"", string.Empty).Trim();
            //remove the D number at the beginning of the string, like D12312
            topic = Regex.Replace(topic, @"^[D]\d*\s*", string.Empty);
            // Underscores go only after the D number is removed. D12345_B leaves _B and then B,
            // which is returned; D12345 leaves nothing and gives empty; Drive A loses just its D,
            // and the remaining rive A is too long to pass.
            topic = topic.Replace("_", string.Empty).Trim();
            //what remains should be a single letter
            if (topic.Length == 1 && char.IsLetter(topic[0]))
                return topic;

            return string.Empty;
        }
        /// <summary>
        /// Any exception during serialization is swallowed. A successful run always yields at least
        /// a root element, so an empty result means serialization failed.
        /// </summary>
        public string CreateXMLData<T>(List<T> XmlData)
        {
            string XMLizedString = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<T>));
                MemoryStream ms = new MemoryStream();
                xs.Serialize(ms, XmlData);
                XMLizedString = GetStringFromStream(ms);
                ms.Close();
            }
            catch
            {
            }
            return XMLizedString;
        }

        /// <summary>
        /// For calls without type arguments, overload resolution prefers a non-generic overload
        /// like this one over the generic method. So the processor board, drive firmware and drive
        /// module getters land in these overloads, each repeating the generic body for its own
        /// element type.
        /// </summary>
        public string CreateXMLData(List<CompatibleProcessorBoard> XmlData)
        {
            string XMLizedString = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<CompatibleProcessorBoard>));
                MemoryStream ms = new MemoryStream();
                xs.Serialize(ms, XmlData);
                XMLizedString = GetStringFromStream(ms);
                ms.Close();
            }
            catch
            {
            }
            return XMLizedString;
        }

        public string CreateXMLData(List<CompatibleBootLoader> XmlData)
        {
            string XMLizedString = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<CompatibleBootLoader>));
                MemoryStream ms = new MemoryStream();
                xs.Serialize(ms, XmlData);
                XMLizedString = GetStringFromStream(ms);
                ms.Close();
            }
            catch
            {
            }
            return XMLizedString;
        }
        private string CreateXMLData(List<CompatibleDriveFirmware> XmlData)
        {
            string XMLizedString = string.Empty;
            try
            {

                XmlSerializer xs = new XmlSerializer(typeof(List<CompatibleDriveFirmware>));
                MemoryStream ms = new MemoryStream();
                xs.Serialize(ms, XmlData);
                XMLizedString = GetStringFromStream(ms);
                ms.Close();
            }
            catch
            {
            }
            return XMLizedString;
        }
        private string CreateXMLData(List<CompatibleDriveModule> XmlData)
        {
            string XMLizedString = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<CompatibleDriveModule>));
                MemoryStream ms = new MemoryStream();
                xs.Serialize(ms, XmlData);
                XMLizedString = GetStringFromStream(ms);
                ms.Close();
            }
            catch
            {
            }
            return XMLizedString;
        }
        private string CreateXMLData(List<FileInformation> XmlData)
        {
            string XMLizedString = string.Empty;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<FileInformation>));
                MemoryStream ms = new MemoryStream();
                xs.Serialize(ms, XmlData);
                XMLizedString = GetStringFromStream(ms);
                ms.Close();
            }
            catch
            {
            }
            return XMLizedString;
        }
        private string GetStringFromStream(Stream stream)
        {
            // Disposing the reader also closes the stream, so the callers' later Close finds it
            // already closed, which MemoryStream allows.
            using (StreamReader sr = new StreamReader(stream))
            {
                // Serialize leaves the position at the end of the data, and without this rewind
                // ReadToEnd would return an empty string. Rewinding after the reader is created
                // works because the reader has not read anything yet.
                stream.Position = 0;
                return sr.ReadToEnd();
            }
        }

    }
}
