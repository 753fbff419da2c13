/*
 * Declares the data-access contract for four kinds of record: file types, file data, embedded
 * software entries and parameter information entries. Each kind has create, get-by-ID, update and
 * delete operations, plus list queries. Create and update calls return a Guid, and delete calls
 * return a bool.
 */
using ZalneVan;
using FeuuData.DataObjects;
using System;
using System.Collections.Generic;

namespace FeuuData.API
{
    public interface ITalneRa
    {
        bool DeleteFileTypeByID(Guid id);
        Guid UpdateFileTypeByID(FileType item);
        Guid CreateFileType(FileType item);
        FileType GetFileTypeByID(Guid id);
        Guid UpdateFileTypeByGuid(FileType item);
        Guid InsertFileTypeWithTimeStampSet(FileType item);
        Guid UpdateFileDataByGuid(FileData item);
        Guid InsertFileDataWithTimeStampSet(FileData item);
        bool DeleteFileByID(Guid id);
        Guid UpdateFileByID(FileData item);
        Guid CreateFile(FileData item);
        FileData GetFileByID(Guid id);
        List<FileData> GetFiles();
        List<FileData> GetFilesByFileType(Guid id);
        List<FileType> GetFileTypes();
        List<FileData> GetFilesWithOutData();
        /// <summary>
        /// This lookup takes a Guid of another record and returns a list of entries, not one. It
        /// sits apart from the by-ID getter, which returns a single entry.
        /// </summary>
        List<nEXTEmbeddedSoftware> GetnEXTEmbeddedSoftwareByDNumberID(Guid id);
        bool DeletenEXTEmbeddedSoftwareByID(Guid id);
        Guid UpdatenEXTEmbeddedSoftwareByID(nEXTEmbeddedSoftware item);
        Guid CreatenEXTEmbeddedSoftware(nEXTEmbeddedSoftware item);
        nEXTEmbeddedSoftware GetnEXTEmbeddedSoftwareByID(Guid id);
        List<nEXTEmbeddedSoftware> GetnEXTEmbeddedSoftwareList();
        Guid InsertnEXTEmbeddedSoftwareWithTimeStampSet(nEXTEmbeddedSoftware item);
        bool DeletenEXTParameterInformationByID(Guid id);
        Guid UpdatenEXTParameterInformationByID(nEXTParameterInformation item);
        Guid CreatenEXTParameterInformation(nEXTParameterInformation item);
        nEXTParameterInformation GetnEXTParameterInformationByID(Guid id);
        List<nEXTParameterInformation> GetnEXTParameterInformationList();
        Guid InsertnEXTParameterInformationWithTimeStampSet(nEXTParameterInformation item);
    }
}
