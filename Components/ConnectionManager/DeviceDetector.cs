/*
 * Scans serial ports for devices and fills the shared available-device set. A refresh clears the
 * set but keeps a copy of the active device, reads the current port list and moves the configured
 * ChannelHint port to the front. It then starts one probe task per port, each with a new
 * sequential id. Each probe asks the connection broker whether a device answers, and on success
 * every subscribed handler is sent the whole available list. Close, Dispose and
 * CancelDeviceDetection stop a scan through a shared cancellation source and the
 * PerformingDeviceScan flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Common.ExtensionMethods;
using ConfigurationSettingsInterfaces;
using DeviceDataModel;
using ConnectionManagerInterfaces;
using SystemLogger;

using ConnectionManager.Resources;

namespace ConnectionManager
{
    public class DeviceDetector : IDeviceDetector, IDisposable
    {
        private IAppSettingsConfig      _configSettings;
        private ISystemLogWrapper       _logger;
        private IAvailableDevices       _availableDevices;

        private IDeviceConnectionBroker _connectionBroker;

        private LinkedList<string>      _availableSerialChannels = new LinkedList<string>();

        /// <summary>
        /// Never reset, so ids stay distinct across scans: three ports get ids 1, 2 and 3 on the
        /// first scan and 4, 5 and 6 on the next.
        /// </summary>
        private volatile uint           _deviceCount;
        private volatile bool           _performingDeviceScan;
        /// <summary>
        /// Guards DetectAvailableDevices against a second scan starting while one is running.
        /// </summary>
        private volatile bool           _deviceDetectionInProgress;

        /// <summary>
        /// Replaced on each scan; every probe's token is linked to it, so one Cancel reaches them
        /// all.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public DeviceDetector(IAppSettingsConfig       configSettings, 
                              IAvailableDevices        availableDevices,
                              IDeviceConnectionBroker  connectionBroker,
                              ISystemLogWrapper        logger)
        {
            _configSettings     = configSettings;
            _availableDevices   = availableDevices;
            _connectionBroker   = connectionBroker;
            _logger             = logger;
        }

        public async Task<IEnumerable<DeviceData>> DetectAvailableDevices(Action<IEnumerable<DeviceData>> devicesAvailableHandler)
        {
            // Returns null, not an empty list, while a scan is running, and the handler is not
            // subscribed in that case.
            if(_deviceDetectionInProgress)
            {
                return null;
            }
            
            _availableDevices.SubscribeForAvailableDevicesNotifications(devicesAvailableHandler);

            // Only CancelDeviceDetection sets this back to false. A RefreshAvailableDevices called
            // directly after a cancel therefore probes no ports until DetectAvailableDevices runs
            // again.
            PerformingDeviceScan = true;

            await RefreshAvailableDevices();

            // A copy of the set as it stands after every probe has finished.
            return new List<DeviceData>(AvailableDevices);
        }

        public void Close()
        {
            CancelDeviceDetection();
        }

        private ushort DeviceAddress
        {
            get
            {
                return _connectionBroker.DefaultDeviceAddress;
            }
        }

        public async Task RefreshAvailableDevices()
        {
            // The active device is kept through the reset so that ActivateDevice and
            // DisconnectDevice can still find it in the set.
            ResetAvailableDevices();
            UpdateAvailableSerialChannels();

            IEnumerable<string> sortedSerialChannels = SortChannelsByProcessingPriority(_availableSerialChannels, _configSettings.DeviceScanSettings.ChannelHint);

            await DetectDevices(sortedSerialChannels, DeviceAddress);
        }

        private async Task DetectDevices(IEnumerable<string> channelsToSearch, ushort address)
        {
            _deviceDetectionInProgress = true;

            try
            {
                cancellationTokenSource = new CancellationTokenSource();
                List<Task>  detectTasks = new List<Task>();

                foreach(var channel in channelsToSearch)
                {
                    // A cancel during the loop ends the scan through the cancellation catch, and
                    // probes already started are no longer awaited.
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    
                    if(!PerformingDeviceScan)
                    {
                        break;
                    }

                    _deviceCount++;
                    detectTasks.Add(DetectDevice(_deviceCount, channel, address));
                }

                // ContinueWith runs however the probes end, so a probe's own exception does not
                // surface here. Its token only makes the await throw a cancellation if the scan is
                // cancelled while waiting.
                await Task.WhenAll(detectTasks).ContinueWith(t =>
                {
                    _deviceDetectionInProgress = false;

                }, cancellationTokenSource.Token);
            }
            catch(OperationCanceledException)
            {
                return;
            }
            catch(Exception)
            {
                _logger.Debug(ResourceStrings.RefreshDevicesException);
            }
            finally
            {
                // Runs on every path, including an early return, so the in-progress flag is always
                // cleared.
                _deviceDetectionInProgress = false;
                cancellationTokenSource?.Dispose();
                cancellationTokenSource = null;
            }
        }

        private async Task DetectDevice(uint deviceId, string channel, ushort address)
        {
            CancellationTokenSource probeCancellationTokenSource = null;

            try
            {
                // Must run while cancellationTokenSource is set. This holds because DetectDevices
                // calls this method synchronously inside its loop.
                probeCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token);

                await Task.Run(async () =>
                {
                    probeCancellationTokenSource.Token.ThrowIfCancellationRequested();

                    await NotifyHandlersIfDeviceIsAvailable(deviceId, channel, address);

                }, probeCancellationTokenSource.Token);
            }
            catch(OperationCanceledException)
            {}
            finally
            {
                probeCancellationTokenSource?.Dispose();
            }
        }

        public void ResetAvailableDevices()
        {
            DeviceData activeDeviceData = null;

            if(_connectionBroker.ActiveDevice != null)
            {
                // Copied before the set is cleared, because clearing removes the broker's device
                // from it.
                activeDeviceData = new DeviceData(_connectionBroker.ActiveDevice);
            }

            _availableDevices.RemoveAvailableDevices();

            if(activeDeviceData != null)
            {
                // AddDevice may throw AvailableDevicesException, which this method lets propagate.
                _availableDevices.AddDevice(activeDeviceData);
            }
        }

        public void CancelDeviceDetection()
        {
            PerformingDeviceScan = false;
            cancellationTokenSource?.Cancel();
        }

        //  Sort the given channels such that the priority channel is processed first
        public IEnumerable<string> SortChannelsByProcessingPriority(IEnumerable<string> channelsToSort, string priorityChannel)
        {
            // For example, with ports A, B and C and priority C the result is C, A, B. Without a
            // match the order is unchanged, and only the first matching entry moves.
            LinkedList<string> sortedList = new LinkedList<string>(channelsToSort);

            foreach(var channel in channelsToSort)
            {
                if(channel == priorityChannel)
                {
                    sortedList.Remove(channel);
                    sortedList.AddFirst(channel);
                    break;
                }
            }

            return sortedList;
        }

        public IEnumerable<string> AvailableSerialChannels
        {
            get
            {
                // Re-reads the ports on every access.
                UpdateAvailableSerialChannels();

                return _availableSerialChannels;
            }
        }

        public IEnumerable<DeviceData> AvailableDevices 
        {
            get
            {
                return _availableDevices.Devices;
            }
        }

        public bool PerformingDeviceScan
        {
            get
            {
                return _performingDeviceScan;
            }

            private set
            {
                _performingDeviceScan = value;
            }
        }

        private void UpdateAvailableSerialChannels()
        {
            // Clearing the old list also empties any list a caller got earlier from
            // AvailableSerialChannels, since that getter returns this same object.
            _availableSerialChannels.Clear();
            _availableSerialChannels = new LinkedList<string>(PortDetector.GetAvailablePorts());
        }

        private async Task NotifyHandlersIfDeviceIsAvailable(uint deviceId, string deviceChannel, ushort address)
        {
            //  using device address
            DeviceData  deviceInfo = new DeviceData(deviceId, 
                                                    deviceChannel, 
                                                    address, 
                                                    0, 
                                                    null, 
                                                    null, 
                                                    "NONE",
                                                    "NONE",
                                                    "NONE",
                                                    true);

            // The active device's channel is not probed again but still counts as found, so
            // handlers are notified for it as well.
            bool isSearchingForActiveDevice = deviceChannel == _connectionBroker.ActiveDeviceChannel;

            if(!isSearchingForActiveDevice)
            {
                isSearchingForActiveDevice = await _connectionBroker.IsDeviceAvailableForConnection(deviceInfo);
            }

            if(isSearchingForActiveDevice)
            {
                await _availableDevices.NotifyAvailableDevicesHandlers(deviceInfo);
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
