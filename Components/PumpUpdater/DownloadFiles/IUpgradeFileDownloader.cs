/*
 * Declares the contract for sending a binary file and an optional data file as Modbus file
 * records, with record counts and a completion check for each file. FileNumber defines ushort file
 * numbers Program = 1 and Data = 2.
 */
using System.IO;

namespace PumpUpdater.DownloadFiles
{
    public enum FileNumber : ushort
    {
        Program = 1,
        Data = 2
    }

    public interface IUpgradeFileDownloader
    {
        bool IsDatFileAvailable { get; }
        int DownloadFilesCount { get; }
        long BinFileRecordCount { get; }
        long DatFileRecordCount { get; }

        ushort RecordsProcessedCount { get; set; }

        /// <summary>
        /// datFile defaults to null, so the signature allows a download with only a bin file.
        /// </summary>
        void Setup(byte[] binFile, byte[] datFile = null);
        FileRecord DownloadBinFileRecord(byte slaveAddress, ushort fileNumber);
        FileRecord DownloadDatFileRecord(byte slaveAddress, ushort fileNumber);
        FileRecord DownloadRecord(byte slaveAddress, ushort fileNumber, FileRecord record);
        bool IsBinFileDownloadComplete();
        bool IsDatFileDownloadComplete();
        FileRecord NextRecord(BinaryReader reader);
    }
}
