/*
 * Turns raw update-file bytes into an ordered list of file records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PumpUpdater2
{
    public interface IUpdateFileReader
    {
        Task<List<FileRecord>> Read(byte[] fileBytes);
    }
}
