/*
 * Converts four kinds of record between the entity classes used for storage and their counterparts
 * in FeuuData.DataObjects: file types, stored files, embedded software and parameter information.
 * Each kind has a ToDataObject that builds a fresh data object from an entity, and a pair of
 * ToEntity overloads. The one-argument form creates a new entity and hands it to the two-argument
 * form, which does the copying. A null source never throws; it yields a freshly constructed object
 * with default values. On the way to the entity, DateTime.MinValue stands for an unset timestamp
 * and is replaced by the current local time.
 */
using FeuuData.DataObjects;
using System;
using System.Data.Entity.Migrations.Model;
using System.Security.Cryptography.X509Certificates;

namespace TalneRa
{
    /// <summary>
    /// Holds no state; every method reads only its arguments and returns either a new object or the
    /// entity it was given.
    /// </summary>
    public static class FeuuEntityExtensions
    {
        #region FileType
        /// <summary>
        /// The entity is FileTypeEntity: Entity Framework matches entity classes to the model by
        /// name alone across the whole assembly, and the data object FileType would match too.
        /// </summary>
        public static FeuuData.DataObjects.FileType ToDataObject(this FileTypeEntity fileType)
        {
            // Created before the null check so that a null entity produces an empty data object
            // rather than null.
            FeuuData.DataObjects.FileType feuuFileType = new FeuuData.DataObjects.FileType();

            if (fileType != null)
            {
                feuuFileType.ID = fileType.ID;
                // The entity's TimeStamp is nullable here, and a missing value becomes
                // DateTime.MinValue. ToEntity later reads that as unset and replaces it with
                // DateTime.Now, so a null timestamp comes back from a round trip as the time of
                // the second conversion.
                feuuFileType.TimeStamp = fileType.TimeStamp ?? DateTime.MinValue;
                feuuFileType.Type = fileType.Type;
             
            }
            return feuuFileType;
        }

        /// <summary>
        /// Delegates to the two-argument overload with a new entity, so both share the same field
        /// mapping and timestamp rule.
        /// </summary>
        public static FileTypeEntity ToEntity(this FeuuData.DataObjects.FileType fileType)
        {
            FileTypeEntity feuuFileType = new FileTypeEntity();

            return ToEntity(fileType, feuuFileType);
        }
        /// <summary>
        /// Writes onto an entity the caller already holds and returns that same instance. ID is
        /// copied too, so the entity takes the data object's ID. A null data object leaves the
        /// entity untouched.
        /// </summary>
        public static FileTypeEntity ToEntity(this FeuuData.DataObjects.FileType fileType, FileTypeEntity entity)
        {
            // Only the target is checked: a missing target has nowhere to write, while a missing
            // source just means there is nothing to copy.
            if ( entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            if (fileType != null)
            {
                entity.ID = fileType.ID;
                // For example, a data object built with new FileType() and never given a time
                // still holds DateTime.MinValue, so the entity is stamped with the local time at
                // this call; any other value is copied unchanged.
                entity.TimeStamp= (fileType.TimeStamp == DateTime.MinValue ? DateTime.Now : fileType.TimeStamp);
                entity.Type = fileType.Type;
             
            }
            return entity;
        }
        #endregion FileType

        #region FileData
        /// <summary>
        /// The unqualified FileData is the entity; the data object with the same short name is
        /// always written with its namespace to keep the two apart.
        /// </summary>
        public static FeuuData.DataObjects.FileData ToDataObject(this FileData fileData)
        {
            FeuuData.DataObjects.FileData feuuData = new FeuuData.DataObjects.FileData();

            if (fileData != null)
            {
                feuuData.CheckSum = fileData.Checksum;
                feuuData.Data = fileData.Data;
                feuuData.FileName = fileData.FileName;
                // Property names differ between the two sides (Checksum/CheckSum,
                // FileTypeID/FileTypeGuid, Guid/GUID), so both directions must be edited when a
                // field is added or renamed.
                feuuData.FileTypeGuid = fileData.FileTypeID;
                feuuData.GUID = fileData.Guid;
                // Copied as is, with no MinValue substitution in this direction.
                feuuData.TimeStamp = fileData.TimeStamp;
                
            }
            return feuuData;
        }
        public static FileData ToEntity(this FeuuData.DataObjects.FileData fileData)
        {
            FileData feuuData = new FileData();

            // Same delegation as the other one-argument overloads, written in extension-call form.
            return fileData.ToEntity(feuuData);
        }
        public static FileData ToEntity(this FeuuData.DataObjects.FileData fileData, FileData entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (fileData != null)
            {

                entity.Checksum = fileData.CheckSum;
                entity.Data = fileData.Data;
                entity.FileName = fileData.FileName;
                entity.FileTypeID = fileData.FileTypeGuid;
                entity.Guid = fileData.GUID;
                // Same unset-time rule as for file types.
                entity.TimeStamp= (fileData.TimeStamp == DateTime.MinValue ? DateTime.Now : fileData.TimeStamp);
            }
            return entity;
        }
        #endregion FileData

        #region Software
        /// <summary>
        /// The two sides name the file references differently: the entity's BinFileID, DatFileID
        /// and HeaderID appear on the data object as BinFileLink, DatFileLink and HeaderFileLink.
        /// </summary>
        public static FeuuData.DataObjects.nEXTEmbeddedSoftware ToDataObject(this EmbeddedSoftware software)
        {
            FeuuData.DataObjects.nEXTEmbeddedSoftware feuuSoftware = new FeuuData.DataObjects.nEXTEmbeddedSoftware();

            if (software != null)
            {
                feuuSoftware.BinFileLink = software.BinFileID;
                // Each Compatible property is carried unchanged into the matching ListXML
                // property; no parsing or checking of the content happens here.
                feuuSoftware.CompatibleBootLoaderListXML = software.CompatibleBootLoader;
                feuuSoftware.CompatibleDriveFirmwareListXML = software.CompatibleDriveFirmware;
                feuuSoftware.CompatibleDriveModuleListXML = software.CompatibleDriveModule;
                feuuSoftware.CompatibleProcessorBoardListXML = software.CompatibleProcessorBoard;
                feuuSoftware.CompatiblePumpModelListXML = software.CompatiblePumpModel;
                feuuSoftware.CurrentReleaseVersion = software.CurrentReleaseVersion;
                feuuSoftware.DNumberID = software.DNumberID;
                feuuSoftware.DatFileLink = software.DatFileID;
                feuuSoftware.Description = software.Description;
                feuuSoftware.FileCRC = software.FileCRC;
                feuuSoftware.FileInformationListXML = software.FileInformation;
                feuuSoftware.FirmwareName = software.FirmwareName;
                feuuSoftware.FirmwareNumber = software.FirmwareNumber;
                feuuSoftware.GeneratedBy = software.GeneratedBy;
                feuuSoftware.GeneratedOn = software.GeneratedOn;
                feuuSoftware.HeaderFileLink = software.HeaderID;
                feuuSoftware.ID = software.ID;
                feuuSoftware.Name = software.Name;
                feuuSoftware.ReleaseVersion = software.ReleaseVersion;
                // Copied straight through; only the reverse direction replaces DateTime.MinValue.
                feuuSoftware.TimeStamp = software.TimeStamp;

            }
            return feuuSoftware;
        }
        public static EmbeddedSoftware ToEntity(this FeuuData.DataObjects.nEXTEmbeddedSoftware software)
        {
            EmbeddedSoftware feuuSoftware = new EmbeddedSoftware();

            return ToEntity(software, feuuSoftware);
        }
        /// <summary>
        /// Mirrors ToDataObject field for field, so a property added to only one direction is lost
        /// on a round trip.
        /// </summary>
        public static EmbeddedSoftware ToEntity(this FeuuData.DataObjects.nEXTEmbeddedSoftware software, EmbeddedSoftware entity)
        {
            if ( entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (software != null)
            {
                entity.BinFileID = software.BinFileLink;
                entity.CompatibleBootLoader = software.CompatibleBootLoaderListXML;
                entity.CompatibleDriveFirmware = software.CompatibleDriveFirmwareListXML;
                entity.CompatibleDriveModule = software.CompatibleDriveModuleListXML;
                entity.CompatibleProcessorBoard = software.CompatibleProcessorBoardListXML;
                entity.CompatiblePumpModel = software.CompatiblePumpModelListXML;
                entity.CurrentReleaseVersion = software.CurrentReleaseVersion;
                entity.DNumberID = software.DNumberID;
                entity.DatFileID = software.DatFileLink;
                entity.Description = software.Description;
                entity.FileCRC = software.FileCRC;
                entity.FileInformation = software.FileInformationListXML;
                entity.FirmwareName = software.FirmwareName;
                entity.FirmwareNumber = software.FirmwareNumber;
                entity.GeneratedBy = software.GeneratedBy;
                entity.GeneratedOn = software.GeneratedOn;
                entity.HeaderID = software.HeaderFileLink;
                entity.ID = software.ID;
                entity.Name = software.Name;
                entity.ReleaseVersion = software.ReleaseVersion;
                // ID and every other property overwrite the given entity, and GeneratedOn is
                // copied without substitution; only TimeStamp gets the current-time default.
                entity.TimeStamp = software.TimeStamp == DateTime.MinValue ? DateTime.Now : software.TimeStamp;
            }
            return entity;
        }
        #endregion Software

        #region ParameterSet
        public static FeuuData.DataObjects.nEXTParameterInformation ToDataObject(this ParameterInformation paramInfo)
        {
            FeuuData.DataObjects.nEXTParameterInformation feuuParamInfo = new FeuuData.DataObjects.nEXTParameterInformation();
            {
                // A null entity returns the empty data object created above.
                if (paramInfo != null)
                {
                    feuuParamInfo.CompatibleDriveFirmwareListXML = paramInfo.CompatibleDriveFirmware;
                    feuuParamInfo.CompatibleDriveModuleListXML = paramInfo.CompatibleDriveModule;
                    feuuParamInfo.CompatiblePumpModelListXML = paramInfo.CompatiblePumpModel;
                    feuuParamInfo.CompatibleProcessorBoardListXML = paramInfo.CompatibleProcessorBoard;
                    feuuParamInfo.FileDataID = paramInfo.FileDataID;
                    feuuParamInfo.GeneratedBy = paramInfo.GeneratedBy;
                    feuuParamInfo.GeneratedOn = paramInfo.GeneratedOn;
                    feuuParamInfo.ID = paramInfo.ID;
                    feuuParamInfo.ParameterSetName = paramInfo.ParameterSetName;
                    feuuParamInfo.ParameterSetNumber = paramInfo.ParameterSetNumber;
                    feuuParamInfo.TimeStamp = paramInfo.TimeStamp;
                }
                return feuuParamInfo;
            }
        }

        public static ParameterInformation ToEntity(this FeuuData.DataObjects.nEXTParameterInformation paramInfo)
        {
            ParameterInformation feuuParamInfo = new ParameterInformation();

            return ToEntity(paramInfo, feuuParamInfo);
        }
        /// <summary>
        /// Same contract as the other two-argument overloads: it throws only for a null target,
        /// does nothing for a null source and returns the target.
        /// </summary>
        public static ParameterInformation ToEntity(this FeuuData.DataObjects.nEXTParameterInformation paramInfo, ParameterInformation entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (paramInfo != null)
            {
                entity.CompatibleDriveFirmware = paramInfo.CompatibleDriveFirmwareListXML;
                entity.CompatibleDriveModule = paramInfo.CompatibleDriveModuleListXML;
                entity.CompatiblePumpModel = paramInfo.CompatiblePumpModelListXML;
                entity.CompatibleProcessorBoard = paramInfo.CompatibleProcessorBoardListXML;
                entity.FileDataID = paramInfo.FileDataID;
                entity.GeneratedBy = paramInfo.GeneratedBy;
                entity.GeneratedOn = paramInfo.GeneratedOn;
                entity.ID = paramInfo.ID;
                entity.ParameterSetName = paramInfo.ParameterSetName;
                entity.ParameterSetNumber = paramInfo.ParameterSetNumber;
                // An unset timestamp, DateTime.MinValue, becomes the local time of this call.
                entity.TimeStamp = paramInfo.TimeStamp == DateTime.MinValue ? DateTime.Now : paramInfo.TimeStamp;
            }
            return entity;
        }
        #endregion ParameterSet
    }
}
