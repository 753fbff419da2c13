using System;
using System.Collections.Generic;
using FeuuData;
using FeuuDataInterfaces;
using ModbusDeviceInterfaces;
using PumpUpdateManagersInterfaces;
using PumpUpdaterInterfaces;
using ZalneVan;

namespace PumpUpdateManagers
{
    /// <summary>
    /// Joins the scanners, the file loader and the firmware and parameter set controllers behind
    /// one interface. Updates go to the addresses of the last search: client interface firmware to
    /// the client interface, everything else to the pump controller.
    /// </summary>
    public class PumpUpdaterGateway : IPumpUpdaterGateway
    {
        private IModbusDriverWrapper _modbusDriver;
        private IPumpUpdaterWrapper _updaterWrapper;
        private IFirmwareUpdateController _firmwareUpdateController;
        private IParameterSetUpdateController _parameterSetUpdateController;
        private ILoadUpdateItemController _loadUpdateItemController;

        /// <summary>
        /// The scanners opened by Search, each with the error handler it was given, until
        /// StopSearch closes them.
        /// </summary>
        private List<KeyValuePair<IPumpSoftwareScanner, UpdateError>> _scanners = new List<KeyValuePair<IPumpSoftwareScanner, UpdateError>>();
        private byte _clientInterfaceAddress = 1;
        private byte _pumpAddress = 1;
        /// <summary>
        /// The type named in the header of the last file given to LoadSoftwareFile, also when the
        /// file then failed to load.
        /// </summary>
        private FirmwareTypes _loadedFirmwareType = FirmwareTypes.DriveFirmware;

        public event UpdateBegin OnUpdateBegin;
        public event UpdateProgress OnUpdateProgress;
        public event UpdateComplete OnUpdateComplete;
        public event UpdateError OnUpdateError;

        public PumpUpdaterGateway(IModbusDriverWrapper modbusDriver,
                                  IPumpUpdaterWrapper updaterWrapper,
                                  IFirmwareUpdateController firmwareUpdateController,
                                  IParameterSetUpdateController parameterSetUpdateController,
                                  ILoadUpdateItemController loadUpdateItemController)
        {
            _modbusDriver = modbusDriver;
            _updaterWrapper = updaterWrapper;
            _firmwareUpdateController = firmwareUpdateController;
            _parameterSetUpdateController = parameterSetUpdateController;
            _loadUpdateItemController = loadUpdateItemController;

            _firmwareUpdateController.OnUpdateBegin += UpdateBeginHandler;
            _firmwareUpdateController.OnUpdateProgress += UpdateProgressHandler;
            _firmwareUpdateController.OnUpdateComplete += UpdateCompleteHandler;
            _firmwareUpdateController.OnUpdateError += UpdateErrorHandler;
            _parameterSetUpdateController.OnUpdateBegin += UpdateBeginHandler;
            _parameterSetUpdateController.OnUpdateProgress += UpdateProgressHandler;
            _parameterSetUpdateController.OnUpdateComplete += UpdateCompleteHandler;
            _parameterSetUpdateController.OnUpdateError += UpdateErrorHandler;
        }

        #region Search
        /// <summary>
        /// Closes the scanners of an earlier search, then opens this scanner at the address and
        /// starts it. The address is kept for later updates: a client interface scanner's as the
        /// client interface address, any other's as the pump address.
        /// </summary>
        public void Search(IPumpSoftwareScanner scanner, UpdateError errorHandler, PumpIdentified identifiedHandler, byte address)
        {
            StopSearch();

            if (scanner is INxdsClientInterfaceScanner)
            {
                _clientInterfaceAddress = address;
            }
            else
            {
                _pumpAddress = address;
            }

            _scanners.Add(new KeyValuePair<IPumpSoftwareScanner, UpdateError>(scanner, errorHandler));
            scanner.OnError += errorHandler;
            scanner.Open(_modbusDriver, address);
            scanner.Identify(identifiedHandler);
        }

        public void StopSearch()
        {
            foreach (var entry in _scanners)
            {
                entry.Key.OnError -= entry.Value;
                entry.Key.Close();
            }
            _scanners.Clear();
        }

        public void UnsubscribeToScannerErrorData(UpdateError errorHandler)
        {
            foreach (var entry in _scanners)
            {
                entry.Key.OnError -= errorHandler;
            }
        }
        #endregion

        public void DeviceChanged(uint deviceId, string serialChannel)
        {
            _updaterWrapper.DeviceChanged(deviceId, serialChannel);
        }

        public void Abort()
        {
            _updaterWrapper.Abort();
        }

        #region Files chosen by hand
        public InEXTEmbeddedSoftware LoadSoftwareFile(string fileName)
        {
            // The loader keeps no firmware type, so the header is read here for it.
            FirmwareHeaderFile header = new FirmwareHeaderFile();
            header.Load(fileName);
            _loadedFirmwareType = header.Type;

            return _loadUpdateItemController.LoadSoftwareFile(fileName);
        }

        public InEXTParameterInformation LoadParameterFile(string fileName)
        {
            return _loadUpdateItemController.LoadParameterSetFile(fileName);
        }

        /// <summary>
        /// Tells whether the last file given to LoadSoftwareFile is client interface firmware;
        /// firmware may be null when that file failed to load.
        /// </summary>
        public bool IsClientInterfaceFirmware(InEXTEmbeddedSoftware firmware)
        {
            return _loadedFirmwareType == FirmwareTypes.ClientInterfaceFirmware;
        }

        public bool IsFirmwareCompatibilityCheckOk(IPumpIdentity id, InEXTEmbeddedSoftware firmware, bool checkModule)
        {
            return _loadUpdateItemController.IsFirmwareCompatibilityCheckOk(id, firmware, checkModule);
        }

        public bool IsParamSetCompatibilityCheckOk(IPumpIdentity id, InEXTParameterInformation parameterInfo)
        {
            return _loadUpdateItemController.IsParamSetCompatibilityCheckOk(id, parameterInfo);
        }

        public bool ValidateFirmwareChecksums(string firmwareHeaderFileName, InEXTEmbeddedSoftware firmware, ref string validationMessage)
        {
            return _loadUpdateItemController.ValidateFirmwareChecksums(firmwareHeaderFileName, firmware, out validationMessage);
        }
        #endregion

        #region Stored firmware and parameter sets
        public ICollection<InEXTEmbeddedSoftware> FindFirmware()
        {
            return _firmwareUpdateController.FindFirmware();
        }

        public ICollection<InEXTEmbeddedSoftware> FindFirmwareForInBootLoader(bool allowMultipleSets)
        {
            return _firmwareUpdateController.FindFirmwareForInBootLoader(allowMultipleSets);
        }

        public ICollection<InEXTParameterInformation> FindParameterSets()
        {
            return _parameterSetUpdateController.FindParameterSets();
        }

        public ICollection<InEXTParameterInformation> FindCompatibleParameterSets()
        {
            return _parameterSetUpdateController.FindCompatibleParameterSets();
        }
        #endregion

        #region Updates
        public void UpdateFirmware(Guid firmwareID)
        {
            _firmwareUpdateController.UpdateFirmware(_pumpAddress, firmwareID);
        }

        public void UpdateFirmware(InEXTEmbeddedSoftware firmware)
        {
            _firmwareUpdateController.UpdateFirmware(_pumpAddress, firmware);
        }

        public void UpdateClientInterfaceFirmware(Guid firmwareID)
        {
            _firmwareUpdateController.UpdateFirmware(_clientInterfaceAddress, firmwareID, true);
        }

        public void UpdateClientInterfaceFirmware(InEXTEmbeddedSoftware firmware)
        {
            _firmwareUpdateController.UpdateFirmware(_clientInterfaceAddress, firmware, true);
        }

        /// <summary>
        /// False when the set could not be handed to the updater; the outcome of the update itself
        /// comes through the events.
        /// </summary>
        public bool UpdateParameterSet(Guid parameterSetID)
        {
            return _parameterSetUpdateController.UpdateParameterSet(_pumpAddress, parameterSetID);
        }
        #endregion

        #region Update events
        private void UpdateBeginHandler(int file, long count)
        {
            OnUpdateBegin?.Invoke(file, count);
        }

        private void UpdateProgressHandler(int file, int record, int files)
        {
            OnUpdateProgress?.Invoke(file, record, files);
        }

        private void UpdateCompleteHandler()
        {
            OnUpdateComplete?.Invoke();
        }

        private void UpdateErrorHandler(ErrorReason reason)
        {
            OnUpdateError?.Invoke(reason);
        }
        #endregion
    }
}
