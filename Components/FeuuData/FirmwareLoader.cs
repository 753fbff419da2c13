/*
 * Turns a firmware header file into an nEXTEmbeddedSoftware record. Create loads the header with
 * FirmwareHeaderFile, treats the first image as the binary and an optional second image as data,
 * and stores the header and both images through CreateFile. CreateFile finds or creates the named
 * file type and saves the bytes through IFileDataBL. Any exception along the way makes Create
 * return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using FeuuData.DataObjects;
using FeuuDataInterfaces;

namespace FeuuData
{
    public class FirmwareLoader : IFirmwareLoader
    {
        private InEXTEmbeddedSoftwareBL _nEXTEmbeddedSoftware;
        private IFileDataBL _fileData;
        private IFileTypeBL _fileType;

        /// <summary>
        /// File type names that CreateFile looks up, or creates when absent, for the header and the
        /// first and second images.
        /// </summary>
        private readonly string driveHeader = "Drive Header";
        private readonly string driveBinary = "Drive Binary";
        private readonly string driveData = "Drive Data";

        /// <summary>
        /// Returns null when the header path does not exist or any later step throws.
        /// </summary>
        public InEXTEmbeddedSoftware Create(string file)
        {
            if (!File.Exists(file))
            {
                return null;
            }

            try
            {
                FirmwareHeaderFile fhf = new FirmwareHeaderFile();
                // The bool from Load is not checked; a failed load shows up as an exception below,
                // e.g. Files[0] on an empty list, which the catch turns into null.
                fhf.Load(file);

                string path = fhf.FilePath;

                FileInformation bin = new FileInformation(path + Path.DirectorySeparatorChar + fhf.Files[0].Filename,
                    fhf.Files[0].Number.ToString(), fhf.Files[0].Crc.ToString());

                // Without a second image, data stays a default FileInformation but is still put in
                // the file list and passed to CreateFile.
                FileInformation data = new FileInformation();

                if (fhf.Files.Count > 1)
                {
                    data = new FileInformation(path + Path.DirectorySeparatorChar + fhf.Files[1].Filename,
                        fhf.Files[1].Number.ToString(), fhf.Files[1].Crc.ToString());
                }

                // The CRC strings passed on are the decimal text of the byte-swapped values that
                // Load stored.
                return new nEXTEmbeddedSoftware(
                    Guid.NewGuid(),
                    fhf.DNumber,
                    fhf.Name,
                    fhf.DNumber,   // Use DNumber as issue sequence
                    fhf.Name,      // Repeat Name as issue name
                    fhf.GeneratedBy.TrimStart().TrimEnd(),
                    fhf.GeneratedOn.TrimStart().TrimEnd(),
                    new List<CompatiblePumpModel>(new CompatiblePumpModel[] { new CompatiblePumpModel("","") }),  // pumpModels,
                    new List<CompatibleProcessorBoard>(new CompatibleProcessorBoard[] { fhf.CompatibleProcessorBoard }),
                    new List<CompatibleBootLoader>(new CompatibleBootLoader[] { fhf.CompatibleBootLoader }),
                    new List<CompatibleDriveFirmware>(new CompatibleDriveFirmware[] { fhf.CompatibleFirmware }),
                    new List<CompatibleDriveModule>(new CompatibleDriveModule[] { fhf.CompatibleModule }),
                    new List<FileInformation>(new FileInformation[] { bin, data }),
                    fhf.Crc.ToString(),
                    false, // NPI_Only
                    false, // PartnerProgrammable
                    CreateFile(file, driveHeader, fhf.Crc.ToString()),
                    CreateFile(bin.FileName, driveBinary, bin.FileCRC),
                    CreateFile(data.FileName, driveData, data.FileCRC)
                );
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException if any dependency is null.
        /// </summary>
        public FirmwareLoader(InEXTEmbeddedSoftwareBL nEXTEmbeddedSoftware, IFileDataBL fileData, IFileTypeBL fileType)
        {
            if (nEXTEmbeddedSoftware == null || fileData == null || fileType == null)
                throw new ArgumentNullException("Could not create firmware loader - null parameter");

            this._nEXTEmbeddedSoftware = nEXTEmbeddedSoftware;
            this._fileData = fileData;
            this._fileType = fileType;
        }

        /// <summary>
        /// Returns the text after the last space, e.g. "D100 B" gives "B"; with no space, the whole
        /// string is returned.
        /// </summary>
        static private string Issue(string number)
        {
            return number.Substring(number.LastIndexOf(' ') + 1);
        }

        /// <summary>
        /// Creates a new file and returns a file guid
        /// </summary>
        /// <returns>The file guid</returns>
        private Guid CreateFile(string path, string type, string checksum)
        {
            // A path that does not exist gives Guid.Empty and nothing is stored.
            if (!File.Exists(path))
            {
                return Guid.Empty;
            }

            using (BinaryReader br = new BinaryReader(File.Open(path, FileMode.Open, FileAccess.Read)))
            {
                // Parses the checksum as decimal text; the decimal text stored is the parsed value.
                string crc = uint.Parse(checksum,
                    System.Globalization.NumberStyles.None).ToString();
                byte[] data = br.ReadBytes((int)(br.BaseStream.Length)); //binary file is small enough

                // Looks up the ID of the file type whose name equals type; if none is found, a new
                // type is created with that name.
                var typeCollection = from t in _fileType.GetFileTypes()
                                     where t.Type == type
                                     select t.ID;

                var typeId = typeCollection.Count() == 0 ? _fileType.CreateFileType(type).ID : typeCollection.First();

                // Only the file name, not its directory, is stored with the data.
                return _fileData.CreateFile(typeId, Path.GetFileName(path), data, crc);
            }
        }
    }

    /// <summary>
    /// One image listed in a header: Load fills Filename, the 1-based Number, the byte-swapped Crc,
    /// Type as drive binary and, when the image can be read, Data.
    /// </summary>
    public class ImageFileInfo
    {
        public string Filename;
        [XmlIgnore]
        public byte[] Data;
        public uint Crc;
        public FirmwareFileType Type;
        public Guid TypeId;
        public int Number;
    }
}
