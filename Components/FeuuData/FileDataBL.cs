using FeuuData.API;
using FeuuData.DataObjects;
using System;
using System.Collections.Generic;

namespace FeuuData
{
    /// <summary>
    /// Business logic layer to the data layer to retrieve File datum from the database.
    /// </summary>
    public class FileDataBL : FeuuDataInterfaces.IFileDataBL
    {
        #region Private Members
        private ITalneRa dataRepo;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor used to reference the Feuu data object for this business layer.
        /// </summary>
        public FileDataBL(ITalneRa talneRa)
        {
            dataRepo = talneRa;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the file types that are being stored in the database, without the data.
        /// </summary>
        /// <returns>file data list</returns>
        public List<FileData> GetFilesWithOutData()
        {
            List<FileData> FileData = new List<FileData>();
            // Repository exceptions are swallowed, and the caller gets an empty list instead.
            try { FileData = dataRepo.GetFilesWithOutData(); } catch { }

            return FileData;
        }
        /// <summary>
        /// Gets the file by it ID
        /// </summary>
        /// <param name="ID">GUID of the File it is looking for.</param>
        /// <returns>FileData class if found for GUID. Otherwise null if not found</returns>
        public FileData GetFileByID(Guid ID)
        {
            FileData Retrieve = null;
            // On an exception this returns null, the same as a file that was not found.
            try { Retrieve = dataRepo.GetFileByID(ID); } catch { }
            return Retrieve;
        }
        /// <summary>
        /// Method to delete a file by it's GUID.
        /// </summary>
        /// <param name="ID">GUID to the file that needs to be removed.</param>
        /// <returns>True if it's able to find the file and delete it.</returns>
        public bool DeleteFileByID(Guid ID)
        {
            bool success = false;
            // A repository exception is reported as false, the same as a file that was not found.
            try { success = dataRepo.DeleteFileByID(ID); } catch { }
            return success;
        }
        /// <summary>
        /// Creates a new file with the supplied file type and data.
        /// </summary>
        /// <param name="FileTypeID">The ID of the FileType this file contains.</param>
        /// <param name="FileName">File name</param>
        /// <param name="Data">The data of the file</param>
        /// <param name="CheckSum">Checksum of the file.</param>
        /// <returns>The primary key to the file.</returns>
        public Guid CreateFile(Guid FileTypeID, string FileName, byte[] Data, string CheckSum)
        {
            Guid Id = Guid.Empty;

            try
            {
                // Any failure, including in the FileData constructor, returns Guid.Empty. Callers
                // must check for Guid.Empty because no exception reaches them.
                Id = dataRepo.CreateFile(new FileData(FileTypeID, FileName, Data, CheckSum));
            }
            catch { }

            return Id;
        }
        /// <summary>
        /// Inserts a new FileData
        /// </summary>
        /// <param name="UpdateFileData">FileData to include Filename,Data</param>
        /// <returns>Guid</returns>
        public Guid InsertFileDataWithTimeStampSet(FileData UpdateFileData)
        {
            Guid fileID = Guid.Empty;
            // Unlike the methods above, this call does not catch exceptions, so repository errors
            // propagate to the caller.
            fileID = dataRepo.InsertFileDataWithTimeStampSet(UpdateFileData);
            return fileID;
        }
        /// <summary>
        /// Updates File Data by GUID
        /// </summary>
        /// <param name="UpdateFileData">File data to include Guid and File data</param>
        public Guid UpdateFileDataByGuid(FileData UpdateFileData)
        {
            Guid fileID = Guid.Empty;
            // Repository exceptions propagate to the caller here as well.
            fileID = dataRepo.UpdateFileDataByGuid(UpdateFileData);
            return fileID;
        }
        #endregion
    }   //END Class FileDataBL
}
