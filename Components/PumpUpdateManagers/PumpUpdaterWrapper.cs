/*
 * Runs one update at a time on a Modbus device. Each update method first aborts and disposes the
 * previous updater, then fetches the updater for its kind from the module selector. It opens that
 * updater on the shared Modbus driver at the given slave address and starts it. Begin, progress,
 * error and completion reports from the shared notifier are raised again as this class's events,
 * and completion closes the current updater first. DeviceChanged passes the new device on to the
 * driver.
 */
using System;
using ModbusDeviceInterfaces;
using PumpUpdateManagersInterfaces;
using PumpUpdaterInterfaces;
using Units = PumpUpdateManagersInterfaces.PumpUpdaterModuleType;

namespace PumpUpdateManagers
{
    public class PumpUpdaterWrapper : IPumpUpdaterWrapper
    {
        private IModbusDriverWrapper _modbusDriver;
        private IPumpUpdateModuleSelector _updateModuleSelector;
        private ISoftwareUpdateProgressNotifier _updateProgressNotifier;
        /// <summary>
        /// The updater started most recently; Close aborts and disposes whatever is held here.
        /// </summary>
        private ISoftwareUpdater _updater;
        private uint _deviceId;
        private string _serialChannel;

        public event UpdateComplete OnUpdateComplete;
        public event UpdateProgress OnUpdateProgress;
        public event UpdateError OnUpdateError;
        public event UpdateBegin OnUpdateBegin;

        /// <summary>
        /// A null binFile makes the call do nothing; dataFile is passed through unchecked and may
        /// be null.
        /// </summary>
        public void UpdateClientInterfaceFirmware(byte slaveAddress, byte[] binFile, byte[] dataFile)
        {
            if(binFile != null)
            {
                // Closing before the lookup stops the previous update before the new updater is
                // opened on the same driver.
                Close();
                // The selector must hold an entry for this kind, or the null result makes Open
                // throw.
                _updater = FindUpdater(Units.ClientInterfaceFirmwareUpdaterType);
                UpdateFirmware(_updater, slaveAddress, binFile, dataFile);
            }
        }
        
        public void UpdateDriveFirmware(byte slaveAddress, byte[] binFile, byte[] dataFile)
        {
            if (binFile != null)
            {
                Close();
                _updater = FindUpdater(Units.NextDriveFirmwareUpdaterType);
                UpdateFirmware(_updater, slaveAddress, binFile, dataFile);
            }
        }

        /// <summary>
        /// A null data array is ignored, as binFile is in the firmware methods.
        /// </summary>
        public void UpdateParameterSet(byte slaveAddress, byte[] data)
        {
            if (data != null)
            {
                Close();
                _updater = FindUpdater(Units.EepromParameterUpdaterType);
                Open(_updater, _modbusDriver, slaveAddress);
                // Parameter sets have no second file, so null is passed in its place.
                _updater.Update(data,null);
            }
        }

        public void Open(ISoftwareUpdater softwareUpdater, IModbusDriverWrapper modbusDriver, byte slaveAddress)
        {
            softwareUpdater.Open(modbusDriver, slaveAddress);
        }

        public void  DeviceChanged(uint deviceId, string serialChannel)
        {
            _deviceId = deviceId;
            _serialChannel = serialChannel;
            _modbusDriver.DeviceChanged(deviceId, serialChannel);
        }

        public void Abort()
        {
            Close();
        }

        public PumpUpdaterWrapper(IModbusDriverWrapper modbusDriver,
                                  IPumpUpdateModuleSelector moduleSelector,
                                  ISoftwareUpdateProgressNotifier progressNotifier)
        {
            _modbusDriver = modbusDriver;
            _updateModuleSelector = moduleSelector;
            _updateProgressNotifier = progressNotifier;
            // Registered once: the notifier keeps every handler it is given, so each update
            // reaches the subscribers of the moment exactly once.
            _updateProgressNotifier.RegisterUpdateBeginHandler((file, count) => OnUpdateBegin?.Invoke(file, count));
            _updateProgressNotifier.RegisterUpdateProgressHandler((file, record, files) => OnUpdateProgress?.Invoke(file, record, files));
            _updateProgressNotifier.RegisterUpdateErrorHandler(HandleError);
            // The updater is aborted and disposed before OnUpdateComplete fires, so subscribers
            // see it already closed.
            _updateProgressNotifier.RegisterUpdateCompleteHandler(() => { Close(); OnUpdateComplete?.Invoke(); });
        }

        private void UpdateFirmware(ISoftwareUpdater softwareUpdater, byte slaveAddress, byte[] binFile, byte[] dataFile)
        {
            // Assigns the field again with the value the callers have already stored there.
            _updater = softwareUpdater;
            Open(_updater, _modbusDriver, slaveAddress);
            _updater.Update(binFile, dataFile);
        }

        private ISoftwareUpdater FindUpdater(Units updaterType)
        {
            return _updateModuleSelector.GetSoftwareUpdater(updaterType);
        }

        private void Close()
        {
            // The null-conditional calls make Close a no-op before any updater has been chosen.
            _updater?.Abort();
            ((IDisposable)_updater)?.Dispose();
        }

        private void HandleError(ErrorReason errorReason)
        {
            OnUpdateError?.Invoke(errorReason);
        }
    }
}
