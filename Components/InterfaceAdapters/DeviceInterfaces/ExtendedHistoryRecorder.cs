using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace InterfaceAdapters.DeviceInterfaces
{
    /// <summary>
    /// Writes the extended history to DestinationFile, one tab separated title and value per line:
    /// the identity lines first, in the order given, then the other values.
    /// </summary>
    public class ExtendedHistoryRecorder : IExtendedHistoryRecorder
    {
        public string DestinationFile { get; set; }

        public void WriteExtendedHistory(IDictionary<string, string> extHistoryData, List<string> idData)
        {
            var lines = new List<string>();
            foreach (string title in idData.Where(extHistoryData.ContainsKey))
            {
                lines.Add(title + "\t" + extHistoryData[title]);
            }

            foreach (var item in extHistoryData.Where(x => !idData.Contains(x.Key)))
            {
                lines.Add(item.Key + "\t" + item.Value);
            }

            File.WriteAllLines(DestinationFile, lines);
        }
    }
}
