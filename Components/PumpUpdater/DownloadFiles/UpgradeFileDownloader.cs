using System.IO;
using System;
using PumpUpdaterInterfaces;

namespace PumpUpdater.DownloadFiles
{
    public class UpgradeFileDownloader: IUpgradeFileDownloader
    {
        /// <summary>
        /// Passed to the dispatcher with every record write, including retries.
        /// </summary>
        private const int WRITE_FILE_RECORD_DELAY = 20; // 20 milliseconds delay when writing records

        private IPumpMessageDispatcher _messageDispatcher;
        private BinaryReader _binFileReader;
        private BinaryReader _datFileReader;

        public UpgradeFileDownloader(IPumpMessageDispatcher messageDispatcher)
        {
            _messageDispatcher = messageDispatcher;
        }

        public bool IsDatFileAvailable => (_datFileReader != null);

        public int DownloadFilesCount
        {
            get
            {
                // One file when only the bin file is present, two when there is also a dat file.
                return _datFileReader == null ? 1 : 2;
            }
        }

        /// <summary>
        /// Counts a trailing partial record too, as it is sent padded. For example, a length of
        /// 300 gives 3.
        /// </summary>
        public long BinFileRecordCount => (_binFileReader.BaseStream.Length + 127) / 128;
        public long DatFileRecordCount => (_datFileReader.BaseStream.Length + 127) / 128;
        public ushort RecordsProcessedCount
        {
            get;
            set;
        }

        public void Setup(byte[] binFile, byte[] datFile = default)
        {
            // A null bin file leaves the earlier bin reader in place. A null dat file clears the
            // dat reader, so a bin-only update has no dat file.
            if (binFile != null)
            {
                _binFileReader = new BinaryReader(new MemoryStream(binFile));
            }
            if (datFile != null)
            {
                _datFileReader = new BinaryReader(new MemoryStream(datFile));
            }
            else
            {
                _datFileReader = null;
            }
            RecordsProcessedCount = 0;
        }

        public FileRecord DownloadBinFileRecord(byte slaveAddress, ushort fileNumber)
        {
            var record = NextRecord(_binFileReader);
            DownloadRecord(slaveAddress, fileNumber, record);

            return record;
        }

        public FileRecord DownloadDatFileRecord(byte slaveAddress, ushort fileNumber)
        {
            var record = NextRecord(_datFileReader);
            DownloadRecord(slaveAddress, fileNumber, record);

            return record;
        }

        public FileRecord DownloadRecord(byte slaveAddress, ushort fileNumber, FileRecord fileRecord)
        {
            if (fileRecord != null)
            {
                _messageDispatcher.WriteFileRecord(slaveAddress, fileNumber, fileRecord.RecordNumber, fileRecord.Data, WRITE_FILE_RECORD_DELAY);
            }
            return fileRecord;
        }

        /// <summary>
        /// Return next record.
        /// </summary>
        public FileRecord NextRecord(BinaryReader reader)
        {
            // Records are always sent as 128 bytes, and the last one is padded with zero bytes by
            // Array.Resize.
            byte[] data = reader.ReadBytes(128);

            // The reader returns an empty array if it reaches end of the stream (EOF)
            if (data.Length == 0)
            {
                return null;
            }

            // Pad short records to the full record size
            if (data.Length < 128)
            {
                Array.Resize(ref data, 128);
            }
            // The record number comes from the shared RecordsProcessedCount, so the caller must
            // have advanced it before asking for the next record.
            return new FileRecord(RecordsProcessedCount, data);
        }


        public bool IsBinFileDownloadComplete()
        {
            var isComplete = false;

            if (_binFileReader != null)
            {
                // Complete once the processed count times 128 reaches the length. For example, a
                // length of 300 is complete when the count reaches 3. The product is an int, so
                // there is no ushort overflow.
                isComplete = (RecordsProcessedCount * 128) >= _binFileReader.BaseStream.Length;
            }

            return isComplete;
        }

        public bool IsDatFileDownloadComplete()
        {
            var isComplete = false;

            if (_datFileReader != null)
            {
                isComplete = (RecordsProcessedCount * 128) >= _datFileReader.BaseStream.Length;
            }

            return isComplete;
        }
    }
}
