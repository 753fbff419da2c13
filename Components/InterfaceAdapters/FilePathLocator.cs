using System;
using System.Collections.Generic;
using System.IO;

namespace InterfaceAdapters
{
    /// <summary>
    /// Default folder and file name for each kind of file the program saves: every kind goes to
    /// an nST2 folder in the user's documents, under a name of its own (the dialogs add the
    /// extension). The lookups are filled on construction and again by each SetUp.
    /// </summary>
    public class FilePathLocator : IFilePathLocator
    {
        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "nST2");

        public FilePathLocator()
        {
            FillLookups();
        }

        public IDictionary<FileDataType, string> FilePathLookup { get; set; }

        public IDictionary<FileDataType, string> FileNameLookup { get; set; }

        /// <summary>
        /// Fills both lookups and makes sure the folder exists, so a dialog opens on it.
        /// </summary>
        public void SetUp()
        {
            Directory.CreateDirectory(Folder);
            FillLookups();
        }

        private void FillLookups()
        {
            FilePathLookup = new Dictionary<FileDataType, string>
            {
                { FileDataType.FAULT_LOG_HISTORY, Folder },
                { FileDataType.DATA_PARAMETER_LOG, Folder },
                { FileDataType.USER_CONFIGURATION, Folder },
                { FileDataType.OPERATIONAL_HISTORY, Folder },
                { FileDataType.EXTENDED_HISTORY, Folder }
            };

            FileNameLookup = new Dictionary<FileDataType, string>
            {
                { FileDataType.FAULT_LOG_HISTORY, "FaultLog" },
                { FileDataType.DATA_PARAMETER_LOG, "DataLog" },
                { FileDataType.USER_CONFIGURATION, "UserConfiguration" },
                { FileDataType.OPERATIONAL_HISTORY, "OperationalHistory" },
                { FileDataType.EXTENDED_HISTORY, "ExtendedHistory" }
            };
        }

        public string GetDefaultFileName(FileDataType fileDataType)
        {
            return FileNameLookup[fileDataType];
        }

        public string GetDefaultFilePath(FileDataType fileDataType)
        {
            return FilePathLookup[fileDataType];
        }
    }
}
