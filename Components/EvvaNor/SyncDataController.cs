/*
 * Pulls four tables from a remote sync service and reconciles them into local storage in a fixed
 * order: embedded software, parameter sets, file types, then file data. DoSync runs the chain on a
 * thread-pool task. Each stage gets XML through SyncServiceClientWrapper, deserializes it with
 * XmlSerializer and compares remote rows with local ones by ID or GUID and timestamp. Stages
 * report through OnStarted, OnCompleted and OnError, and a stage runs only when the one before it
 * succeeded. The file data stage reads the freshly synced software and parameter tables to choose
 * which files to fetch, so it has to come last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FeuuData;
using FeuuData.DataObjects;
using FeuuDataInterfaces;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ZalneLio;
using System.IO;
using System.Xml.Serialization;

namespace EvvaNor
{
    public class SyncDataController : IDisposable, ISyncDataController
    {
        /// <summary>
        /// Created anew by each DoSync call, then disposed and set to null when that call ends, so
        /// between runs Cancel and Dispose find nothing to act on.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private CancellationToken _cancellationToken;
        private readonly SyncServiceClientWrapper _syncService;
        private FeuuData.nEXTEmbeddedSoftwareBL _nEXTEmbeddedSoftwareBL;
        private FeuuData.nEXTParameterInformationBL _nEXTParamInfoBL;
        private FeuuData.FileDataBL _fileDataBL;
        private FeuuData.FileTypeBL _fileTypeBL;

        /// <summary>
        /// Each event starts with an empty handler, so the class raises events without null checks.
        /// Handlers are called on thread-pool threads, not on the thread that called DoSync.
        /// </summary>
        public event Action<SyncStage> OnError = e => { };

        public event Action<SyncStage> OnStarted = s => { };

        public event Action<SyncStage> OnCompleted = s => { };

        public event Action OnCancelled = () => { };


        /// <summary>
        /// Every dependency is required; a null one throws before any field is set.
        /// </summary>
        public SyncDataController(SyncServiceClientWrapper syncService, nEXTEmbeddedSoftwareBL nEXTEmbeddedSoftwareBL, nEXTParameterInformationBL nEXTParamInfoBL, FileDataBL fileDataBL, FileTypeBL fileTypeBL)
        {
            if (syncService == null || nEXTEmbeddedSoftwareBL == null || nEXTParamInfoBL == null || fileDataBL == null || fileTypeBL == null)
            {
                throw new ArgumentNullException("Failed to create Sync data controller - null parameter supplied");
            }

            _syncService = syncService;
            _nEXTEmbeddedSoftwareBL = nEXTEmbeddedSoftwareBL;
            _nEXTParamInfoBL = nEXTParamInfoBL;
            _fileDataBL = fileDataBL;
            _fileTypeBL = fileTypeBL;
        }

        /// <summary>
        /// Once a stage fails or is skipped, its flag stays false and every later stage is reported
        /// through OnError without running. Example: if the firmware stage fails, OnError fires
        /// four times, for Firmware, ParamSets, FileType and FileData, and OnCompleted never fires.
        /// The returned task completes normally even on failure or cancellation.
        /// </summary>
        public async Task DoSync()
        {
            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;

            // Passing the token to Task.Run means a cancel that arrives before the delegate starts
            // cancels the task without running any stage. The check inside covers a cancel between
            // scheduling and start. In both cases no event is raised.
            var task = Task.Run(async () =>
            {
                _cancellationToken.ThrowIfCancellationRequested();

                var syncedFirmware = await SyncFirmware();

                var syncedParams = false;
                var syncedFileType = false;
                var syncedFileData = false;

                if (syncedFirmware)
                {
                    OnCompleted(SyncStage.Firmware);
                    syncedParams = await SyncParamSets();
                }
                else
                {
                    OnError(SyncStage.Firmware);
                }

                if (syncedParams) 
                {
                    OnCompleted(SyncStage.ParamSets);
                    syncedFileType = await SyncFileType();
                }
                else
                {
                    OnError(SyncStage.ParamSets);
                }
                
                if (syncedFileType)
                {
                    OnCompleted(SyncStage.FileType);
                    syncedFileData = await SyncFileData();
                }
                else
                {
                    OnError(SyncStage.FileType);
                }

                if (syncedFileData)
                {
                    OnCompleted(SyncStage.FileData);
                }
                else
                {
                    OnError(SyncStage.FileData);
                }                
            }, _cancellationToken); 

            // Exceptions from the task, including OperationCanceledException, are swallowed here,
            // so callers learn about failures only through OnError.
            try
            {
                await task;
            }
            catch
            {
                // suppress
            }
            finally
            {
                // After this, a later Cancel finds null and only raises OnCancelled.
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Requests cancellation of the current run and always raises OnCancelled, even when no run
        /// is active. A stage already in progress is not interrupted. The next stage sees the
        /// request, returns false and is reported through OnError. The catches cover a Cancel that
        /// races with DoSync disposing the source.
        /// </summary>
        public void Cancel()
        {
            try
            {
                _cancellationTokenSource?.Cancel();
            }
            catch (ObjectDisposedException)
            {
                // suppress
            }
            catch (Exception)
            {
                // suppress
            }
            finally
            {
                OnCancelled();
            }
        }

        /// <summary>
        /// Each stage wrapper checks the source, not the captured token. It raises OnStarted only
        /// when it will actually run, and returns false when cancellation was requested so that the
        /// chain stops.
        /// </summary>
        private async Task<bool> SyncFirmware()
        {
            var success = false;

            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                StartedStage(SyncStage.Firmware);
                success = await SyncNEXTEmbeddedSoftwareTable();
            }

            return success;
        }

        private async Task<bool> SyncParamSets()
        {
            var success = false;

            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                StartedStage(SyncStage.ParamSets);
                success = await SyncnEXTParameterInformationTable();
            }
            return success;
        }

        private async Task<bool> SyncFileType()
        {
            var success = false;

            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                StartedStage(SyncStage.FileType);
                success = await SyncFileTypeTable();
            }
            return success;
        }

        private async Task<bool> SyncFileData()
        {
            var success = false;

            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                StartedStage(SyncStage.FileData);
                success = await SyncFileDataTable();

            }
            return success;
        }

        private void StartedStage(SyncStage stage)
        {
            OnStarted(stage);
        }

        /// <summary>
        /// Parameter sets are rebuilt from the remote list. The deletion pass runs through
        /// Parallel.ForEach, so the BL delete calls are made concurrently. Any exception from the
        /// service, the XML or the BL makes the stage return false, and rows already deleted stay
        /// deleted.
        /// </summary>
        private async Task<bool> SyncnEXTParameterInformationTable()
        {
            try
            {
                List<nEXTParameterInformation> localnEXTParameterInformationType = _nEXTParamInfoBL.GetnEXTParameterInformationList();

                XmlSerializer serializer = new XmlSerializer(typeof(List<nEXTParameterInformation>));

                string xml = await _syncService.SyncAsnEXTParamaterSetAsString();

                List<nEXTParameterInformation> RemotenEXTParameterInformationType = (List<FeuuData.DataObjects.nEXTParameterInformation>)serializer.Deserialize(new StringReader(xml));

                Parallel.ForEach(localnEXTParameterInformationType, ns =>
                {
                    _fileDataBL.DeleteFileByID(ns.FileDataID);
                    _nEXTParamInfoBL.DeletenEXTParameterInformationByID(ns.ID);
                });

                // Re-read after the deletion pass, so the matching below sees only rows that
                // remain.
                localnEXTParameterInformationType = _nEXTParamInfoBL.GetnEXTParameterInformationList();

                foreach (FeuuData.DataObjects.nEXTParameterInformation nEXTParameterInformation in RemotenEXTParameterInformationType)
                {
                    // Rows match by ID. A changed timestamp replaces the row and deletes its
                    // linked file, an unknown ID is inserted, and an equal timestamp leaves the
                    // row alone. Deleted files are not recreated here; the file data stage
                    // downloads them again when a synced row still links to them.
                    var targetItem = localnEXTParameterInformationType.Find(fti => fti.ID == nEXTParameterInformation.ID);

                    if (targetItem != null)
                    {
                        if (nEXTParameterInformation.TimeStamp != targetItem.TimeStamp)
                        {
                            _fileDataBL.DeleteFileByID(targetItem.FileDataID);
                            _nEXTParamInfoBL.DeletenEXTParameterInformationByID(targetItem.ID);
                            _nEXTParamInfoBL.InsertnEXTParameterInformationWithTimeStampSet(nEXTParameterInformation);
                        }
                    }
                    else
                    {
                        _nEXTParamInfoBL.InsertnEXTParameterInformationWithTimeStampSet(nEXTParameterInformation);
                    }
                }

                return true;
            }
            catch 
            {
                return false;
            }

        }

        /// <summary>
        /// File types whose timestamp differs are updated in place, not deleted and reinserted.
        /// Local file types missing from the remote list are kept.
        /// </summary>
        private async Task<bool> SyncFileTypeTable()
        {
            try
            {
                List<IFileType> LocalFileType = _fileTypeBL.GetFileTypes();

                XmlSerializer serializer = new XmlSerializer(typeof(List<FileType>));

                string xml = await _syncService.FileTypeWithDataAsString();

                List<IFileType> RemotefileTypes = new List<IFileType>((List<FileType>)serializer.Deserialize(new StringReader(xml)));

                foreach (FileType fileType in RemotefileTypes)
                {
                    var targetItem = LocalFileType.Find(fti => fti.ID == fileType.ID);

                    if (targetItem != null)
                    {
                        if (fileType.TimeStamp != targetItem.TimeStamp)
                        {
                            _fileTypeBL.UpdateFileTypeByGuid(fileType);
                        }
                    }
                    else
                    {
                        _fileTypeBL.InsertFileTypeWithTimeStampSet(fileType);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only files linked from the synced software and parameter rows are considered, compared
        /// against local file rows read without their content. Example: remote A with the same
        /// timestamp is skipped, B with a different timestamp goes to the update list, C unknown
        /// locally goes to the create list, and D, linked from no row, is ignored.
        /// </summary>
        private async Task<bool> SyncFileDataTable()
        {
            List<Guid> SyncItemsToUpdate = new List<Guid>();
            List<Guid> SyncItemsToCreate = new List<Guid>();
            try
            {
                List<FileData> LocalFileData = _fileDataBL.GetFilesWithOutData();

                XmlSerializer serializer = new XmlSerializer(typeof(List<FileData>));

                // Union drops duplicate GUIDs. The query is deferred, so the software and
                // parameter lists are read while the remote list is filtered, after the service
                // reply arrives.
                var swIds = _nEXTEmbeddedSoftwareBL.GetnEXTEmbeddedSoftwareList().Cast<nEXTEmbeddedSoftware>().Select(sw => sw.HeaderFileLink)
                    .Union(_nEXTParamInfoBL.GetnEXTParameterInformationList().Cast<nEXTParameterInformation>().Select(ps => ps.FileDataID))
                    .Union(_nEXTEmbeddedSoftwareBL.GetnEXTEmbeddedSoftwareList().Cast<nEXTEmbeddedSoftware>().Select(sw => sw.BinFileLink))
                    .Union(_nEXTEmbeddedSoftwareBL.GetnEXTEmbeddedSoftwareList().Cast<nEXTEmbeddedSoftware>().Select(sw => sw.DatFileLink));

                string xml = await _syncService.FileDataInformationWithOutDataAsString();

                foreach (FileData filedata in ((List<FileData>)serializer.Deserialize(new StringReader(xml))).Cast<FileData>().Where(fd => swIds.Contains(fd.GUID)).ToList())
                {
                    var targetItem = LocalFileData.Find(fdi => fdi.GUID == filedata.GUID);

                    if (targetItem != null)
                    {
                        if (filedata.TimeStamp != targetItem.TimeStamp)
                        {
                            SyncItemsToUpdate.Add(filedata.GUID);
                        }
                    }
                    else
                    {
                        SyncItemsToCreate.Add(filedata.GUID);
                    }
                }

                // Both update and create run. A failed download inside either call makes this
                // stage report failure.
                var updated = await SyncFileData(SyncItemsToUpdate, true);
                var created = await SyncFileData(SyncItemsToCreate, false);


                return updated && created;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Downloads each GUID's full record in its own request, in list order, then updates or
        /// inserts it. The first failure stops the loop and returns false, and earlier items stay
        /// written. An empty list returns true without calling the service.
        /// </summary>
        private async Task<bool> SyncFileData(List<Guid> ToSync, bool Update)
        {
            try
            {
                foreach (Guid FileDataIDGuid in ToSync)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(FileData));
                    string xml = await _syncService.FileDataInformationWithDataAsString(FileDataIDGuid);

                    FileData remoteFile = (FileData)serializer.Deserialize(new StringReader(xml));

                    if (Update)
                    {
                        _fileDataBL.UpdateFileDataByGuid(remoteFile);
                    }
                    else
                    {
                        _fileDataBL.InsertFileDataWithTimeStampSet(remoteFile);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Software rows match by ID. A changed timestamp deletes the three linked files and the
        /// row before the remote row is inserted. The file data stage then finds those files
        /// missing and creates them again if they are still linked. Local rows missing from the
        /// remote list are kept.
        /// </summary>
        private async Task<bool> SyncNEXTEmbeddedSoftwareTable()
        {
            try
            {
                List<nEXTEmbeddedSoftware> localnExtEmbeddedSoftwareItems = _nEXTEmbeddedSoftwareBL.GetnEXTEmbeddedSoftwareList();

                XmlSerializer serializer = new XmlSerializer(typeof(List<nEXTEmbeddedSoftware>));
                string xml = await _syncService.SyncAsnEXTEmbeddedSoftwareAsString();

                List<nEXTEmbeddedSoftware> Remotefirmware = (List<nEXTEmbeddedSoftware>)serializer.Deserialize(new StringReader(xml));

                foreach (nEXTEmbeddedSoftware nextEmbeddedSoftware in Remotefirmware)
                {
                    var targetItem = localnExtEmbeddedSoftwareItems.Find(et => et.ID == nextEmbeddedSoftware.ID);

                    if (targetItem != null)
                    {

                        if (nextEmbeddedSoftware.TimeStamp != targetItem.TimeStamp)
                        {
                            _fileDataBL.DeleteFileByID(targetItem.BinFileLink);
                            _fileDataBL.DeleteFileByID(targetItem.DatFileLink);
                            _fileDataBL.DeleteFileByID(targetItem.HeaderFileLink);
                            _nEXTEmbeddedSoftwareBL.DeletenEXTEmbeddedSoftwareByID(targetItem.ID);
                            _nEXTEmbeddedSoftwareBL.InsertnEXTEmbeddedSoftwareWithTimeStampSet(nextEmbeddedSoftware);
                        }
                    }
                    else
                    {
                        _nEXTEmbeddedSoftwareBL.InsertnEXTEmbeddedSoftwareWithTimeStampSet(nextEmbeddedSoftware);
                    }

                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void Close()
        {
            Dispose();
        }


        /// <summary>
        /// Only requests cancellation of a running sync; DoSync disposes the source itself. Close
        /// makes the same call.
        /// </summary>
        public void Dispose()
        {
            _cancellationTokenSource?.Cancel();
        }
    }
}
