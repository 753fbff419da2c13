/*
 * Splits update-file bytes into 128-byte records numbered from 0, working synchronously and
 * returning a completed task.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace PumpUpdater2
{
    public class UpdateFileReader : IUpdateFileReader
    {
        public Task<List<FileRecord>> Read(byte[] fileBytes)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(fileBytes)))
            {
                List<FileRecord> records = new List<FileRecord>();
                ushort recordNumber = 0;
                while (true)
                {
                    // ReadBytes returns fewer bytes only at the end of the stream, so an empty
                    // array ends the loop.
                    byte[] recordData = reader.ReadBytes(128);
                    if (recordData.Length == 0)
                    {
                        break;
                    }
                    else if (recordData.Length < 128)
                    {
                        // Pads a short last block with zeros. For example, 300 bytes give records
                        // of 128, 128, and 44 bytes plus 84 zeros.
                        System.Array.Resize(ref recordData, 128);
                    }

                    records.Add(new FileRecord(recordNumber, recordData));
                    recordNumber++;
                }

                return Task.FromResult(records);
            }
        }
    }
}
