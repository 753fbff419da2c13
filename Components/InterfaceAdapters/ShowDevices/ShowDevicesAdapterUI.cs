/*
 * Bridges the device-list UI and the device-search interactor. Presenters register here, and scan,
 * select and disconnect requests pass straight through to the interactor. StartDeviceScan hands
 * the interactor two private callbacks. One callback pushes each reported device list to every
 * registered presenter, and the other clears each presenter's scanning flag when the search ends.
 * Both callbacks convert device data into display entries and log failures at debug level instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CoreComponents.UseCaseInteractors;
using DeviceDataModel;
using InterfaceAdapters.Presenters;
using SystemLogger;
using InterfaceAdapters.Resources;

namespace InterfaceAdapters.ShowDevices
{
    public class ShowDevicesAdapterUI : IShowDevicesAdapterUI
    {
        private ISystemLogWrapper _logger;

        private IShowDevicesInteractor showDevicesInteractor;

        /// <summary>
        /// Every presenter in this list receives each device list and scan-complete notification,
        /// so a presenter stays updated until it is deregistered.
        /// </summary>
        private List<IShowDevicesPresenter> _displays = new List<IShowDevicesPresenter>();

        public ShowDevicesAdapterUI(IShowDevicesInteractor showDevicesInteractor,
            ISystemLogWrapper logger)
        {
            this.showDevicesInteractor = showDevicesInteractor;
            _logger = logger;
        }

        public void RegisterDisplay(IShowDevicesPresenter presenter)
        {
            _displays.Add(presenter);
        }

        public void DeregisterDisplay(IShowDevicesPresenter presenter)
        {
            _displays.Remove(presenter);
        }

        public async Task StartDeviceScan()
        {
            // The interactor gets both handlers, so results reach the presenters through
            // DevicesAvailableHandler and the end of the search through ScanCompleteHandler, not
            // through this method's return.
            await showDevicesInteractor.StartSearch(ScanCompleteHandler, DevicesAvailableHandler);
        }

        public void StopDeviceScan()
        {
            // The same completion handler is passed here, so stopping a search also clears
            // PerformingDeviceScan on every display.
            showDevicesInteractor.StopSearch(ScanCompleteHandler);
        }

        public void SelectActiveDevice(uint deviceId)
        {
            showDevicesInteractor.ActivateDevice(deviceId);
        }

        public void DisconnectActiveDevice()
        {
            showDevicesInteractor.DisconnectActiveDevice();
        }

        private void DevicesAvailableHandler(IEnumerable<DeviceData> availableDevices)
        {
            // Both handlers lock the same object, so a device-list update and a scan-complete
            // update never run at the same time.
            lock (this)
            {
                // UpdateAvailableDevicesDisplay catches its own exceptions, so one failing
                // presenter does not stop the others. This catch only covers failures of the loop
                // itself.
                try
                {
                    foreach (var display in _displays)
                    {
                        UpdateAvailableDevicesDisplay(display, availableDevices);
                    }
                }
                catch (Exception)
                {
                    _logger.Debug(ResourceStrings.HandleAvailableDevicesException);
                }
            }
        }

        private void ScanCompleteHandler()
        {
            lock (this)
            {
                try
                {
                    foreach (var display in _displays)
                    {
                        display.PerformingDeviceScan = false;
                    }
                }
                catch (Exception)
                {
                    _logger.Debug(ResourceStrings.HandleAvailableDevicesException);
                }
            }
        }

        private void UpdateAvailableDevicesDisplay(IShowDevicesPresenter display, IEnumerable<DeviceData> availableDevices)
        {
            try
            {
                // A null list clears the display. A non-null list only adds entries and never
                // clears first, so any earlier entries are not removed here.
                if (availableDevices != null)
                {
                    foreach (DeviceData currentDevice in availableDevices)
                    {
                        DeviceDisplayInfo deviceInfo = ConvertDeviceDataToDisplayFormat(currentDevice);
                        display.AddDevice(deviceInfo);
                    }
                }
                else
                {
                    display.ClearDevices();
                }
            }
            catch (Exception)
            {
                _logger.Debug(ResourceStrings.UpdateAvailableDeviceDisplayException);
            }
        }

        private DeviceDisplayInfo ConvertDeviceDataToDisplayFormat(DeviceData deviceData)
        {
            // The description is the short name followed by the channel in parentheses; for
            // example, ShortName "X" and Channel 3 give "X (3)".
            return new DeviceDisplayInfo
            {
                DeviceId = deviceData.DeviceId,
                DeviceDescription = $"{deviceData.ShortName} ({deviceData.Channel})",
            };
        }
    }
}
