// Stand-in for the update database's sync server: the data folder it answers from.
// Each answer is the text of a data file, read afresh on every request, so files can be edited
// while the server runs. The folder holds:
//   nEXTEmbeddedSoftware.xml      List<nEXTEmbeddedSoftware> as XmlSerializer writes it
//   nEXTParameterInformation.xml  List<nEXTParameterInformation>
//   FileType.xml                  List<FileType>
//   FileData/<GUID>.xml           one FileData each, its Data in base64
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SyncService
{
    public class DataFolder
    {
        public const string Firmware = "nEXTEmbeddedSoftware.xml";
        public const string ParameterSets = "nEXTParameterInformation.xml";
        public const string FileTypes = "FileType.xml";
        public const string FileDataFolder = "FileData";

        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        private static readonly XNamespace Xsd = "http://www.w3.org/2001/XMLSchema";

        public string Path { get; }

        public DataFolder(string path)
        {
            Path = System.IO.Path.GetFullPath(path);
            foreach (string file in new[] { Firmware, ParameterSets, FileTypes })
            {
                if (!File.Exists(System.IO.Path.Combine(Path, file)))
                    throw new FileNotFoundException($"the data folder {Path} has no {file}");
            }
            if (!Directory.Exists(System.IO.Path.Combine(Path, FileDataFolder)))
                throw new DirectoryNotFoundException($"the data folder {Path} has no {FileDataFolder} folder");
        }

        public string Read(string file)
        {
            return File.ReadAllText(System.IO.Path.Combine(Path, file));
        }

        /// <summary>
        /// The FileData record with this id, Data included; null when there is none.
        /// </summary>
        public string FileData(string id)
        {
            if (!Guid.TryParse(id, out Guid guid))
                return null;
            string file = System.IO.Path.Combine(Path, FileDataFolder, guid.ToString("D") + ".xml");
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        /// <summary>
        /// Every FileData record as one List<FileData>, each without its Data element.
        /// </summary>
        public string FileDataWithoutData()
        {
            XElement list = new XElement("ArrayOfFileData",
                new XAttribute(XNamespace.Xmlns + "xsi", Xsi.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "xsd", Xsd.NamespaceName));
            foreach (string file in FileDataFiles())
            {
                XElement record = XDocument.Load(file).Root;
                record.Attributes().Where(a => a.IsNamespaceDeclaration).Remove();
                record.Elements("Data").Remove();
                list.Add(record);
            }
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XComment(" Stand-in for the update database's sync server: every file in data/FileData, without its Data. "),
                list);
            return doc.Declaration + Environment.NewLine + doc.ToString();
        }

        /// <summary>
        /// How many records each list holds, for the line printed at start.
        /// </summary>
        public string Summary()
        {
            int Count(string file) => XDocument.Load(System.IO.Path.Combine(Path, file)).Root.Elements().Count();
            return $"{Count(Firmware)} firmware, {Count(ParameterSets)} parameter sets, {Count(FileTypes)} file types, " +
                $"{FileDataFiles().Length} files";
        }

        private string[] FileDataFiles()
        {
            string[] files = Directory.GetFiles(System.IO.Path.Combine(Path, FileDataFolder), "*.xml");
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }
    }
}
