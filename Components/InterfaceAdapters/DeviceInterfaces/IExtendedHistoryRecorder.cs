/*
 * Interface for writing extended history key-value data, along with identification strings, to a
 * destination file.
 */
using System.Collections.Generic;

namespace InterfaceAdapters.DeviceInterfaces
{

    public interface IExtendedHistoryRecorder
    {
        string DestinationFile { get; set; }

        void WriteExtendedHistory(IDictionary<string, string> extHistoryData, List<string> idData);
    }
}
