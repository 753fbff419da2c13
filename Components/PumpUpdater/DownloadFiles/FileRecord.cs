/*
 * Pairs a record number with its data bytes; the downloader builds these and sends both in one
 * file-record write.
 */
namespace PumpUpdater.DownloadFiles
{
    public class FileRecord
    {
        public ushort RecordNumber { get; private set; }
        public byte[] Data { get; private set; }

        public FileRecord(ushort recordNumber, byte[] data)
        {
            RecordNumber = recordNumber;
            Data = data;
        }
    }

}
