/*
 * Finds release firmware that fits the identified pump and programs a chosen image onto a device
 * through the updater wrapper. The find methods read the pump Identity from the shared
 * UpgradeFiles and filter release entries from the embedded-software store.
 * FindFirmwareForInBootLoader also writes FirmwareSet and CurrentReleaseFirmware back into that
 * object, and the parameter-set search later reads CurrentReleaseFirmware. Each UpdateFirmware
 * overload loads the bin and optional dat files, checks them, attaches four relay handlers and
 * starts the transfer. Those handlers pass the wrapper's events on to this controller's
 * subscribers and detach themselves on completion or error.
 */
using FeuuData;
using FeuuData.DataObjects;
using FeuuDataInterfaces;
using ZalneVan;
using PumpUpdateManagersInterfaces;
using PumpUpdater;
using PumpUpdaterInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using PumpUpdateScanner;

namespace PumpUpdateManagers
{
    public class FirmwareUpdateController : IFirmwareUpdateController
    {
        #region Prvate Properties for Use in Class
        private IPumpUpdaterWrapper _updaterWrapper;
        /// <summary>
        /// Shared session state: both find methods read Identity from it, and
        /// FindFirmwareForInBootLoader overwrites FirmwareSet and CurrentReleaseFirmware.
        /// </summary>
        private UpgradeFiles _upgradeFiles;
        private nEXTEmbeddedSoftwareBL _nEXTFirmwareInformation;
        private FileDataBL _fileData;
        #endregion

        public event UpdateProgress OnUpdateProgress;
        public event UpdateError OnUpdateError;
        public event UpdateBegin OnUpdateBegin;
        public event UpdateComplete OnUpdateComplete;

        #region Public Method to Program Firmware
        /// <summary>
        /// Returns the compatible release entries, one per FirmwareName and FirmwareNumber pair. It
        /// returns null when there is no identity, no release entry or no match, never an empty
        /// list. Exceptions are swallowed, so a failure before the list is created also yields
        /// null. Unlike FindFirmwareForInBootLoader, it writes nothing to UpgradeFiles.
        /// </summary>
        public ICollection<FeuuDataInterfaces.InEXTEmbeddedSoftware> FindFirmware()
        {
            List<FeuuDataInterfaces.InEXTEmbeddedSoftware> result = null;
            try
            {
                var identity = _upgradeFiles.Identity;
                var firmwareInformation = _nEXTFirmwareInformation.GetnEXTEmbeddedSoftwareList().Where(f => f.ReleaseVersion).ToList();

                if (firmwareInformation.Any() && identity != null)
                {
                    var family = string.Empty;
                    if (!string.IsNullOrEmpty(identity.Module))
                    {
                        // Family stays empty when the identity has no Module, which sends the
                        // search to the overload without a module.
                        family = Drawing.Family(identity.Module);
                    }
                    List<nEXTEmbeddedSoftware> setToRemove;
                    // Family codes compare as the decimal text of the enum value. nXDS and nXDP
                    // pumps are matched with their module as well.
                    if (family == ((int)Family.nXDS).ToString() || family == ((int)Family.nXDP).ToString())
                    {
                        setToRemove = UpdateFinder.GetCompatibleFirmware(identity.ControlPca, identity.Module, identity.Bootloader, identity.Application, firmwareInformation).ToList();
                    }
                    else
                    {
                        setToRemove = UpdateFinder.GetCompatibleFirmware(identity.ControlPca, identity.Bootloader, identity.Application, firmwareInformation).ToList();
                    }
                    

                    if (setToRemove.Any())
                    {
                        result = new List<InEXTEmbeddedSoftware>();
                        foreach (nEXTEmbeddedSoftware firmware in setToRemove)
                        {
                            // Keeps the first entry for each FirmwareName and FirmwareNumber pair.
                            // For example, two entries named N with number X give one result,
                            // while N/X and N/Y both stay.
                            if (!result.Any(firm => (firm).FirmwareName == firmware.FirmwareName && firm.FirmwareNumber == firmware.FirmwareNumber))
                            {
                                result.Add(firmware);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Offers release firmware whose compatible bootloaders match the bootloader reported in
        /// Identity. It returns null without identity or release entries, otherwise a list that may
        /// be empty. allowMultipleSets chooses between every candidate and only the highest-issue
        /// one. Exceptions are swallowed, and whatever was built so far is returned.
        /// </summary>
        public ICollection<FeuuDataInterfaces.InEXTEmbeddedSoftware> FindFirmwareForInBootLoader(bool allowMultipleSets = true)
        {
            List<FeuuDataInterfaces.InEXTEmbeddedSoftware> result = null;
            try
            {
                var identity = _upgradeFiles.Identity;
                var firmwareInformation = _nEXTFirmwareInformation.GetnEXTEmbeddedSoftwareList().Where(f=>f.ReleaseVersion).ToList();

                if (firmwareInformation.Any() && identity != null)
                {
                    result = new List<InEXTEmbeddedSoftware>();
                    var family = string.Empty;
                    if (!string.IsNullOrEmpty(identity.Module))
                    {
                        family = Drawing.Family(identity.Module);
                    }

                    // An entry qualifies when the Drawing.Number of any item in its nested
                    // compatible-bootloader lists occurs inside Identity.Bootloader, and it is
                    // also flagged CurrentReleaseVersion. A null Bootloader throws here, and the
                    // empty list is returned.
                    var setsToOffer = firmwareInformation.Where(f => f.CompatibleBootLoaderList.Any
                        (b => b.CompatibleBootLoaderList.Exists(bx => identity.Bootloader.Contains(Drawing.Number(bx)))))
                        .Where(c=>c.CurrentReleaseVersion)
                        .Distinct().ToList();

                    if (setsToOffer.Any())
                    {
                        // Both values are stored even when allowMultipleSets is false, so later
                        // steps can read CurrentReleaseFirmware.
                        _upgradeFiles.FirmwareSet = setsToOffer.ToList();
                        _upgradeFiles.CurrentReleaseFirmware = FirmwareMatchHelper.GetHighestIssue(setsToOffer);
                        if (allowMultipleSets)
                        {
                            result.AddRange(_upgradeFiles.FirmwareSet);
                        }
                        else
                        {
                            result.Add(_upgradeFiles.CurrentReleaseFirmware);
                        }
                    }
                }
                

            } catch { }

            return result;
        }

        /// <summary>
        /// Starts programming the firmware entry with this ID onto the device at deviceAddress and
        /// returns before the transfer ends. Progress, completion and wrapper errors arrive through
        /// the events. Local failures raise OnUpdateError: NoFile when the bin data is null or
        /// anything throws, and FileCorrupt when a check fails.
        /// </summary>
        public void UpdateFirmware(byte deviceAddress, Guid fileDataID,bool updateClientInterfaceSoftware = false)
        {
            try
            {
                var firmware = _nEXTFirmwareInformation.GetnEXTEmbeddedSoftwareByID(fileDataID);
                var firmwareData = _fileData.GetFileByID(firmware.BinFileLink).Data;
                // An entry with no dat file link gets a null dat payload instead of a lookup.
                var datFile = (firmware.DatFileLink == Guid.Empty) ? null : _fileData.GetFileByID(firmware.DatFileLink).Data;

                if (firmwareData != null)
                {
                    //Sum check the data before using it is published to the USB
                    string sumCheck;
                    bool binOK = FileCRC.GetCheckSumForFile(firmwareData, FirmwareFileType.nEXT.ToString(), out sumCheck);
                    bool datOK = true;
                    // The dat file is checked only once the bin passes. If the bin fails, datOK
                    // stays true, but both branches below need binOK, so the call ends in
                    // FileCorrupt.
                    if (binOK)
                    {
                        datOK = FileCRC.GetCheckSumForFile(datFile, FirmwareFileType.nEXT.ToString(), out sumCheck);
                    }
                    // A client interface update needs only the bin checksum to pass; the dat
                    // result is ignored on this path.
                    // Handlers are attached only for an update that goes ahead, and once.
                    Unsubscribe();
                    // The subscribe condition is the union of the two branch conditions below, so
                    // handlers are attached exactly when one of the wrapper calls will run.
                    if ((updateClientInterfaceSoftware && binOK) || (datOK && binOK)) SubscribeForUpdateNotifications();
                    if (updateClientInterfaceSoftware && binOK)
                    {
                        _updaterWrapper.UpdateClientInterfaceFirmware(deviceAddress, firmwareData, datFile);
                    }
                    else if (datOK && binOK)
                    {
                        _updaterWrapper.UpdateDriveFirmware(deviceAddress, firmwareData, datFile);
                    }
                    else
                    {
                        if (OnUpdateError != null)
                        {
                            OnUpdateError(ErrorReason.FileCorrupt);
                        }
                    }
                }
                else
                {
                     if (OnUpdateError != null)
                     {
                          OnUpdateError(ErrorReason.NoFile);
                     }
                }
            }
            catch
            {
                // A lookup of the entry or a file record that throws, for example on a missing
                // record, also ends here and is reported as NoFile.
                if (OnUpdateError != null)
                {
                    OnUpdateError(ErrorReason.NoFile);
                }
            }
        }
        /// <summary>
        /// Uses the same checks and routing as the ID overload, but takes the entry directly, so
        /// there is no lookup in the embedded-software store. A null firmware throws and is
        /// reported as NoFile.
        /// </summary>
        public void UpdateFirmware(byte deviceAddress, InEXTEmbeddedSoftware firmware, bool updateClientInterfaceSoftware = false)
        {
            try
            {
                var firmwareData = _fileData.GetFileByID(firmware.BinFileLink).Data;
                var datFile = (firmware.DatFileLink == Guid.Empty) ? null : _fileData.GetFileByID(firmware.DatFileLink).Data;

                if (firmwareData != null)
                {
                    //Sum check the data before using it is published to the USB
                    string sumCheck;
                    bool binOK = FileCRC.GetCheckSumForFile(firmwareData, FirmwareFileType.nEXT.ToString(), out sumCheck);
                    bool datOK = true;
                    if (binOK)
                    {
                        datOK = FileCRC.GetCheckSumForFile(datFile, FirmwareFileType.nEXT.ToString(), out sumCheck);
                    }

                    // Handlers are attached only for an update that goes ahead, and once.
                    Unsubscribe();
                    if ((updateClientInterfaceSoftware && binOK) || (datOK && binOK)) SubscribeForUpdateNotifications();
                    if (updateClientInterfaceSoftware && binOK)
                    {
                        _updaterWrapper.UpdateClientInterfaceFirmware(deviceAddress, firmwareData, datFile);
                    }
                    else if (datOK && binOK)
                    {
                        _updaterWrapper.UpdateDriveFirmware(deviceAddress, firmwareData, datFile);

                    }
                    else
                    {
                        if (OnUpdateError != null)
                        {
                            OnUpdateError(ErrorReason.FileCorrupt);
                        }
                    }
                }
                else
                {
                    if (OnUpdateError != null)
                    {
                        OnUpdateError(ErrorReason.NoFile);
                    }
                }
            }
            catch
            {
                if (OnUpdateError != null)
                {
                    OnUpdateError(ErrorReason.NoFile);
                }
            }
        }

        /// <summary>
        /// Only stores the collaborators. A null one surfaces later as an exception inside a try
        /// block, which the find methods swallow and UpdateFirmware reports as NoFile.
        /// </summary>
        public FirmwareUpdateController(IPumpUpdaterWrapper updaterGateway, UpgradeFiles upgradeFiles, nEXTEmbeddedSoftwareBL nEXTFirmwareInfo, FileDataBL fileData)
            {
                _updaterWrapper = updaterGateway;
                _upgradeFiles = upgradeFiles;
                _nEXTFirmwareInformation = nEXTFirmwareInfo;
                _fileData = fileData;
        }
        #endregion

        #region Private Functions For use in Class
        /// <summary>
        /// Picks the entry whose FirmwareNumber has the highest Drawing.Issue, or null for an empty
        /// set.
        /// </summary>
        private nEXTEmbeddedSoftware GetHighestIssue(System.Collections.Generic.IEnumerable<nEXTEmbeddedSoftware> set)
        {
            return set.Cast<nEXTEmbeddedSoftware>()
                .OrderByDescending(sw => Drawing.Issue(sw.FirmwareNumber))
                .FirstOrDefault();
        }

        /// <summary>
        /// Callers run Unsubscribe first, so no handler is attached twice.
        /// </summary>
        private void SubscribeForUpdateNotifications()
        {
            _updaterWrapper.OnUpdateComplete += UpdateCompleteHandler;
            _updaterWrapper.OnUpdateBegin += UpdateBeginHandler;
            _updaterWrapper.OnUpdateProgress += UpdateProgressHandler;
            _updaterWrapper.OnUpdateError += UpdateErrorHandler;
        }

        private void UpdateBeginHandler(int file, long count)
        {
            if (OnUpdateBegin != null)
            {
                OnUpdateBegin(file, count);
            }
        }

        /// <summary>
        /// Forwards completion, then detaches all four handlers, so nothing more is relayed until a
        /// new update subscribes again.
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
        /// Detaches before forwarding, so no further wrapper events are relayed after an error.
        /// </summary>
        private void UpdateErrorHandler(ErrorReason reason)
        {
            Unsubscribe();
            if (OnUpdateError != null)
            {
                OnUpdateError(reason);
            }
        }
        private void Unsubscribe()
        {
            _updaterWrapper.OnUpdateComplete -= UpdateCompleteHandler;
            _updaterWrapper.OnUpdateBegin -= UpdateBeginHandler;
            _updaterWrapper.OnUpdateProgress -= UpdateProgressHandler;
            _updaterWrapper.OnUpdateError -= UpdateErrorHandler;
        }
        #endregion
    }
}
