using System;
using System.Collections.Generic;
using System.Linq;
using FeuuData.API;
using FeuuData.DataObjects;

using FeuuDataInterfaces;

namespace FeuuData
{
    /// <summary>
    /// Business logic layer to the data layer to retrieve File Type datum from the database.
    /// </summary>
    public class FileTypeBL : IFileTypeBL
    {

        #region Private Members
        private ITalneRa _dataRepo;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor used to reference the Feuu data object for this business layer.
        /// </summary>
        public FileTypeBL(ITalneRa talneRa)
        {
            _dataRepo = talneRa;
        }
        #endregion

        /// <summary>
        /// Gets the file types that are being stored in the database.
        /// </summary>
        /// <returns>List of file types from the database</returns>
        public List<IFileType> GetFileTypes()
        {
            List<FileType> fileTypes = new List<FileType>();
            
            // Failures are swallowed, giving an empty list. The List<IFileType> copy is needed
            // because List<FileType> cannot be cast to List<IFileType>.
            try { fileTypes = _dataRepo.GetFileTypes(); } catch { }

            return new List<IFileType>(fileTypes);
        }



        /// <summary>
        /// Get the file type by it ID
        /// </summary>
        /// <param name="ID">GUID of the File Type it is looking for.</param>
        /// <returns>FileType class if found for GUID. Otherwise null if not found</returns>
        public FileType GetFileTypeByID(Guid ID)
        {
            FileType Retrieve = null;
            // On an exception this returns null.
            try { Retrieve = _dataRepo.GetFileTypeByID(ID); } catch { }
            return Retrieve;
        }


        /// <summary>
        /// Method to delete a file type by it's GUID.
        /// </summary>
        /// <param name="ID">GUID to the file type that needs to be removed.</param>
        /// <returns>True if it's able to find the file type and delete it.</returns>
        public bool DeleteFileTypeByID(Guid ID)
        {
            bool success = false;
            // A repository exception is reported as false, the same as a file type that was not
            // found.
            try { success = _dataRepo.DeleteFileTypeByID(ID); } catch { }
            return success;
        }


        /// <summary>
        /// Creates a new file type, and stores that into the database.
        /// </summary>
        /// <param name="Type">Type of file type</param>
        /// <returns>FileType object that was persisted into the database</returns>
        public IFileType CreateFileType(string Type)
        {
            FileType newFileType = null;
            Guid fileTypeID = Guid.Empty;

            try {
                // The type is re-read after creation so that the returned object carries the
                // values the repository stored. Any failure in either step returns null.
                fileTypeID = _dataRepo.CreateFileType(new FileType(Type));
                newFileType = _dataRepo.GetFileTypeByID(fileTypeID);
            } 
            catch
            {
            }

            return newFileType;
        }

        /// <summary>
        /// Updates a File Type within the database, assumes GUID is set
        /// </summary>
        /// <param name="UpdateFileType">FileType object with updated information</param>
        /// <returns>Updated file type, null if not found</returns>
        public FileType UpdateFileType(FileType UpdateFileType)
        {
            FileType updtateType = null;
            try
            {
                // The type is fetched by the ID that the update returns. Any exception in either
                // call yields null.
                Guid myID = _dataRepo.UpdateFileTypeByID(UpdateFileType);
                updtateType = _dataRepo.GetFileTypeByID(myID);
            }
            catch { }

            return updtateType;
        }

        /// <summary>
        /// Inserts a new file type with Timestamps
        /// </summary>
        /// <param name="UpdateFileType">FileType to include filename</param>
        /// <returns>Guid</returns>
        public Guid InsertFileTypeWithTimeStampSet(FileType UpdateFileType)
        {
            Guid fileID = Guid.Empty;
            // This call does not catch exceptions, so repository errors propagate to the caller.
            fileID = _dataRepo.InsertFileTypeWithTimeStampSet(UpdateFileType);
            return fileID;
        }

        /// <summary>
        /// Updates the File Type by GUID 
        /// </summary>
        /// <param name="UpdateFileType">File type to include Guid and filetype</param>
        /// <returns>Guid Id of the updated file type.</returns>
        public Guid UpdateFileTypeByGuid(FileType UpdateFileType)
        {
            Guid fileID = Guid.Empty;
            // Repository exceptions propagate to the caller here as well.
            fileID = _dataRepo.UpdateFileTypeByGuid(UpdateFileType);
            return fileID;
        }

    }
}
