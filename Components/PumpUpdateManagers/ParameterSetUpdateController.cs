/*
 * Finds parameter sets that fit the identified pump and its chosen firmware, and writes a selected
 * set to a device through the updater wrapper. Both find methods need Identity and
 * CurrentReleaseFirmware already filled in the shared UpgradeFiles. They store every match in
 * ParameterSets and return only the newest issue per part number. UpdateParameterSet finds the
 * file, checks it, attaches four relay handlers and starts the write. The handlers pass on the
 * wrapper's events and detach on completion or error.
 */
using FeuuData;
using FeuuData.DataObjects;
using ZalneVan;
using PumpUpdateManagersInterfaces;
using PumpUpdater;
using PumpUpdaterInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PumpUpdateManagers
{
    public class ParameterSetUpdateController : IParameterSetUpdateController
    {

        #region Prvate Properties for Use in Class

        private IPumpUpdaterWrapper _updaterWrapper;
        private UpgradeFiles _upgradeFiles;
        private nEXTParameterInformationBL _nEXTParameterInformation;
        private FileDataBL _fileData;

        #endregion

        #region Public Functions and Methods for use in other classes
        /// <summary>
        /// Returns the newest matching set per part number. It returns null when anything throws,
        /// for example when CurrentReleaseFirmware or Identity is still null.
        /// </summary>
        public ICollection<FeuuDataInterfaces.InEXTParameterInformation> FindParameterSets()
        {
            List<FeuuDataInterfaces.InEXTParameterInformation> result = null;

            try
            {
                var parameterData = _nEXTParameterInformation.GetnEXTParameterInformationList();
                var firmwareNumber = _upgradeFiles.CurrentReleaseFirmware.FirmwareNumber;

                // This flag is only reset here; neither find method sets it to true.
                _upgradeFiles.MultipleMatchingParameterSets = false;

                _upgradeFiles.ParameterSets = UpdateFinder.FindParameterSets(
                    _upgradeFiles.Identity.Module,
                    firmwareNumber, _upgradeFiles.Identity.Bootloader, _upgradeFiles.Identity.ControlPca,
                    parameterData).ToList();
                
                result = FilterNewestSets(_upgradeFiles.ParameterSets).Distinct().ToList();
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Works like FindParameterSets, but first keeps only sets whose ParameterSetName has the
        /// same Drawing.Number as the set the pump reports. The result is the newest issue of the
        /// pump's own set.
        /// </summary>
        public ICollection<FeuuDataInterfaces.InEXTParameterInformation> FindCompatibleParameterSets()
        {
            List<FeuuDataInterfaces.InEXTParameterInformation> result = null;

            try
            {
                var parameterData = _nEXTParameterInformation.GetnEXTParameterInformationList();
                var firmwareNumber = _upgradeFiles.CurrentReleaseFirmware.FirmwareNumber;

                _upgradeFiles.MultipleMatchingParameterSets = false;

                _upgradeFiles.ParameterSets = UpdateFinder.FindParameterSets(
                    _upgradeFiles.Identity.Module,
                    firmwareNumber, _upgradeFiles.Identity.Bootloader, _upgradeFiles.Identity.ControlPca,
                    parameterData).ToList();
                
                string currentNumber = _upgradeFiles.Identity.ParameterSet;

                //Filter out ones that are compatible.
                result = FilterNewestSets(_upgradeFiles.ParameterSets.Where(ps => Drawing.Number(ps.ParameterSetName) == Drawing.Number(currentNumber))).Distinct().ToList();
            }
            catch { }

            return result;
        }

        /// <summary>
        /// For each part number, picks the entry with the greatest Issue, comparing issues as text
        /// with case ignored. Example for part P with issues A, B, C in that order: A sees B and C
        /// as newer and adds C. B sees only C and adds C again. C sees nothing newer and is skipped
        /// because P is already present. C ends up twice, which is why both callers apply Distinct.
        /// </summary>
        private IEnumerable<FeuuDataInterfaces.InEXTParameterInformation> FilterNewestSets(IEnumerable<FeuuData.DataObjects.nEXTParameterInformation> parameterSets)
        {
            List<FeuuDataInterfaces.InEXTParameterInformation> result = new List<FeuuDataInterfaces.InEXTParameterInformation>();
            //filter newest set by part number and issue.

            foreach (var par in parameterSets)
            {
                var set = parameterSets.Where(o => o.PartNumber == par.PartNumber && string.Compare(o.Issue, par.Issue, StringComparison.InvariantCultureIgnoreCase) > 0).ToList();
                if (!set.Any())
                {
                    if (result.All(o => o.PartNumber != par.PartNumber))
                    {
                        result.Add(par);
                    }
                }
                else if (set.Count() == 1)
                {
                    result.Add(set.First());
                }
                else
                {
                    result.Add(set.OrderByDescending(o => o.Issue).First());
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when the write was started, and false when the file was missing, failed its
        /// check or anything threw; each failure also raises OnUpdateError. The outcome of the
        /// write itself arrives through the events.
        /// </summary>
        public bool UpdateParameterSet(byte deviceAddress, Guid fileDataID)
        {
            bool notOk = false;

            try
            {
                // fileDataID may name a parameter-information entry or a file directly. Without an
                // entry it is used as the file ID. If the entry's file is missing, it is tried as
                // a file ID as well.
                var nEXTParameterInfo = _nEXTParameterInformation.GetnEXTParameterInformationByID(fileDataID);
                      FileData binData = null;
                if (nEXTParameterInfo == null)
                {
                    binData = _fileData.GetFileByID(fileDataID);
                }
                else
                {
                    binData = _fileData.GetFileByID(nEXTParameterInfo.FileDataID);
                    if (binData == null)
                    {
                        binData = _fileData.GetFileByID(fileDataID);
                    }
                }
                
                if (binData != null)
                {
                    //Sum check the data being published to the USB

                    string sumCheckResult;
                    if (FileCRC.GetCheckSumForFile(binData.Data, FirmwareFileType.nEXTParameterSet.ToString(), out sumCheckResult))
                    {
                        // Handlers are attached just before the write so its events reach this
                        // controller's subscribers.
                        _updaterWrapper.OnUpdateComplete += UpdateCompleteHandler;
                        _updaterWrapper.OnUpdateBegin += UpdateBeginHandler;
                        _updaterWrapper.OnUpdateProgress += UpdateProgressHandler;
                        _updaterWrapper.OnUpdateError += UpdateErrorHandler;
                        _updaterWrapper.UpdateParameterSet(deviceAddress, binData.Data);
                    }
                    else
                    {
                        OnUpdateError?.Invoke(ErrorReason.FileCorrupt);
                        notOk = true;
                    }
                }
                else
                {
                    OnUpdateError?.Invoke(ErrorReason.NoFile);
                    notOk = true;
                }
            }
            catch
            {
                // Any exception, including one from the lookups, is reported as
                // NoAccessToUSBState.
                OnUpdateError?.Invoke(ErrorReason.NoAccessToUSBState);

                notOk = true;
            }

            return notOk == false;
        }

        public ParameterSetUpdateController(IPumpUpdaterWrapper updaterGateway, UpgradeFiles upgradeFiles, nEXTParameterInformationBL nEXTParamInfo, FileDataBL fileData)
            {
                _updaterWrapper = updaterGateway;
                _upgradeFiles = upgradeFiles;
                _nEXTParameterInformation = nEXTParamInfo;
                _fileData = fileData;
            }
        #endregion


        #region Private Events
        private void UpdateBeginHandler(int file, long count)
        {
            if (OnUpdateBegin != null)
            {
                OnUpdateBegin(file, count);
            }
        }

        /// <summary>
        /// Forwards completion, then detaches all four handlers.
        /// </summary>
        private void UpdateCompleteHandler()
        {
            if (OnUpdateComplete != null)
            {
                OnUpdateComplete();
            }
            _updaterWrapper.OnUpdateComplete -= UpdateCompleteHandler;
            _updaterWrapper.OnUpdateBegin -= UpdateBeginHandler;
            _updaterWrapper.OnUpdateProgress -= UpdateProgressHandler;
            _updaterWrapper.OnUpdateError -= UpdateErrorHandler;
        }

        private void UpdateProgressHandler(int file, int record, int files)
        {
            if (OnUpdateProgress != null)
            {
                OnUpdateProgress(file, record, files);
            }
        }

        /// <summary>
        /// Detaches before forwarding, so nothing more is relayed after an error.
        /// </summary>
        private void UpdateErrorHandler(ErrorReason reason)
        {
            _updaterWrapper.OnUpdateComplete -= UpdateCompleteHandler;
            _updaterWrapper.OnUpdateBegin -= UpdateBeginHandler;
            _updaterWrapper.OnUpdateProgress -= UpdateProgressHandler;
            _updaterWrapper.OnUpdateError -= UpdateErrorHandler;
            if (OnUpdateError != null)
            {

                OnUpdateError(reason);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised by the relay handlers; OnUpdateError is also raised directly by
        /// UpdateParameterSet's checks.
        /// </summary>
        public event UpdateProgress OnUpdateProgress;
        public event UpdateError OnUpdateError;
        public event UpdateBegin OnUpdateBegin;
        public event UpdateComplete OnUpdateComplete;
        #endregion
    }
}
