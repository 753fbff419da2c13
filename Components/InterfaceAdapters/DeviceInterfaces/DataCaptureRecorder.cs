using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DeviceDataModel;

namespace InterfaceAdapters.DeviceInterfaces
{
    /// <summary>
    /// Writes captured items to DestinationFile as comma separated lines: a header of "Time" and
    /// the DataCaptureFields titles before the first item, then one line per item with its time
    /// and the value of each field, empty where the item has none.
    /// </summary>
    public class DataCaptureRecorder : IDataCaptureRecorder
    {
        private const string Separator = ",";
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        private readonly object _lock = new object();
        private bool _headerWritten;

        public bool StartedRecording { get; private set; }

        public string DestinationFile { get; set; }

        public string[] DataCaptureFields { get; set; }

        /// <summary>
        /// Empties the destination file, so a failure to create it shows when recording starts.
        /// </summary>
        public void StartRecording()
        {
            lock (_lock)
            {
                File.WriteAllText(DestinationFile, string.Empty);
                _headerWritten = false;
                StartedRecording = true;
            }
        }

        public void StopRecording()
        {
            lock (_lock)
            {
                StartedRecording = false;
            }
        }

        public void StoreDataItem(DataCaptureItem item)
        {
            lock (_lock)
            {
                if (!StartedRecording || item == null)
                {
                    return;
                }

                string[] fields = DataCaptureFields ?? item.Params.Select(x => x.Name).ToArray();
                string lines = string.Empty;
                if (!_headerWritten)
                {
                    lines = "Time" + Separator + string.Join(Separator, fields) + Environment.NewLine;
                    _headerWritten = true;
                }

                var values = fields.Select(field => Convert.ToString(item.Params.FirstOrDefault(x => x.Name == field)?.Value, CultureInfo.InvariantCulture));
                lines += item.TimeStamp.ToString(TimeFormat, CultureInfo.InvariantCulture) + Separator + string.Join(Separator, values) + Environment.NewLine;

                try
                {
                    File.AppendAllText(DestinationFile, lines);
                }
                catch (IOException)
                {
                    // The file was taken away or locked while recording: recording ends there,
                    // and capture and charting go on.
                    StartedRecording = false;
                }
            }
        }
    }
}
