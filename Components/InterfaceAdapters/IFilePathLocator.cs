/*
 * File kinds and an interface that maps each kind to a default file name and path through two
 * dictionaries, filled in by SetUp.
 */
using System.Collections.Generic;

namespace InterfaceAdapters
{
    public enum FileDataType
    {
        FAULT_LOG_HISTORY,
        DATA_PARAMETER_LOG,
        USER_CONFIGURATION,
        OPERATIONAL_HISTORY,
        EXTENDED_HISTORY,
        /// <summary>
        /// DataLogging and DebugLogData are aliases with the same values as DATA_PARAMETER_LOG and
        /// EXTENDED_HISTORY, so they act as the same keys in the lookups.
        /// </summary>
        DataLogging = DATA_PARAMETER_LOG,
        DebugLogData = EXTENDED_HISTORY
    }

    public interface IFilePathLocator
    {
        void SetUp();

        string GetDefaultFileName(FileDataType fileDataType);

        string GetDefaultFilePath(FileDataType fileDataType);

        IDictionary<FileDataType, string> FilePathLookup { get; set; }

        IDictionary<FileDataType, string> FileNameLookup { get; set; }
    }
}
