/*
 * Pairs a record number with one block of update-file bytes for a file-record write.
 */
namespace PumpUpdater2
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
