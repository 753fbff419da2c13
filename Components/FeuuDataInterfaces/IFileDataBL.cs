/*
 * Declares how a stored file is looked up by Guid and how a new one is created, which returns its
 * Guid.
 */
using System;
using FeuuData.DataObjects;

namespace FeuuDataInterfaces
{
    /// <summary>
    /// The stored files.
    /// </summary>
    public interface IFileDataBL
    {
        FileData GetFileByID(Guid ID);
        Guid CreateFile(Guid FileTypeID, string FileName, byte[] Data, string CheckSum);
    }
}
