/*
 * Brokers the connection to a single active pump device. It probes channels through the Selronex
 * gateway and adds each device it finds to the shared IAvailableDevices set. Activation
 * disconnects the current device, looks up the new one in that set and connects it. Each change of
 * ActiveDevice copies its family and variant into config and queues the registered handlers on the
 * thread pool. The gateway's ExceededDeviceErrorCount event can clear the active device, and
 * Dispose cancels any probe or activation still waiting to start.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Common.ExtensionMethods;
using ConnectionManagerInterfaces;
using DeviceDataModel;
using ConfigurationSettingsInterfaces;
using SystemLogger;

using ConnectionManager.Resources;
using ConfigurationSettings;

namespace ConnectionManager
{
    public class DeviceConnectionBroker : IDeviceConnectionBroker, IDisposable
    {
        /// <summary>
        /// Each retry walks the whole handler list again from its first entry.
        /// </summary>
        private const int MAX_DEVICE_CHANGED_NOTIFY_ATTEMPTS = 10;

        /// <summary>
        /// Incremented for each device a probe adds successfully.
        /// </summary>
        private volatile uint       _totalDevices;
        /// <summary>
        /// Volatile because probes, activation and gateway callbacks read and write it from
        /// different threads.
        /// </summary>
        private volatile DeviceData _activeDevice;

        private IAppSettingsConfig  _config;
        private ISystemLogWrapper   _logger;

        private IAvailableDevices   _availableDevices;

        private List<Action<DeviceData>>    _activeDeviceChangedHandlers;

        /// <summary>
        /// Source of the probe currently running, published so that Dispose can cancel it.
        /// </summary>
        private CancellationTokenSource     cancellationTokenSource;
        private CancellationTokenSource     activateDeviceCancellationTokenSource;

        /// <summary>
        /// Copied once from config here, so later changes to SupportedBrands are not seen by this
        /// instance.
        /// </summary>
        private IList<string>               _supportedBrands;

        private ICommsSettingsDataConfigModel _commsSettingsDataConfig;

        public DeviceConnectionBroker(IAppSettingsConfig        config, 
                                      IAvailableDevices         availableDevices, 
                                      ISelronexPumpGateway       selronexPumpGateway,
                                      ISystemLogWrapper         logger,
                                      ICommsSettingsDataConfigModel commsSettingsModel)
        {
            _config = config;
            _availableDevices = availableDevices;
            _logger = logger;
            this.SelronexPumpGateway = selronexPumpGateway;
            _commsSettingsDataConfig = commsSettingsModel;

            _activeDeviceChangedHandlers = new List<Action<DeviceData>>();
            _supportedBrands = new List<string>(_config.DeviceScanSettings.SupportedBrands);

            // Lets the gateway clear the active device when that device exceeds its error count.
            this.SelronexPumpGateway.ExceededDeviceErrorCount += new Action<uint, uint>(ConnectionError);

            SetCommsDefaultValuesFromConfig();
        }

        private void SetCommsDefaultValuesFromConfig()
        {
            // Takes the first comms setting whose SettingType is "User". If any link in the chain
            // is null, the property initialisers stay in force (address 1, speed 38400, search
            // range 1 to 5).
            var commsSetting = _commsSettingsDataConfig?.CommsSettingsDataInfo?.CommsSettings.FirstOrDefault(x => x.SettingType == "User")?.SettingsData;

            if (commsSetting != null)
            {
                DefaultDeviceAddress = commsSetting.DeviceID;
                DefaultConnectionSpeed = commsSetting.BaudRate;

                MinSearchDeviceAddress = commsSetting.MinDeviceID;
                MaxSearchDeviceAddress = commsSetting.MaxDeviceID;
            }
        }


        public async Task<bool> IsDeviceAvailableForConnection(DeviceData deviceData)
        {
            bool deviceAvailableForConnection = false;

            // Only the Selronex brand is probed. If it is not in SupportedBrands, every device is
            // reported unavailable.
            if(!deviceAvailableForConnection && _supportedBrands.Contains(ResourceStrings.SelronexBrandNameConfigString))
            {
                deviceAvailableForConnection = await IsPumpDeviceAvailableForConnection(SelronexPumpGateway, deviceData);
            }

            return deviceAvailableForConnection;
        }

        /// <summary>
        /// Returns true when the device's channel is the active device's channel, or when a probe
        /// finds a device and adds it. Cancellation and failed adds give false.
        /// </summary>
        private async Task<bool> IsPumpDeviceAvailableForConnection(IPumpGateway pumpGateway, DeviceData deviceData)
        {
            bool addDeviceSuccess = false;
            DeviceData connectedDeviceData = null;
            CancellationTokenSource probeCancellationTokenSource = null;

            try
            {
                // The active device's channel is already connected, so it counts as available
                // without probing and without being added again.
                if (deviceData.Channel == ActiveDeviceChannel)
                {
                    addDeviceSuccess = true;
                }
                else
                {
                    probeCancellationTokenSource = new CancellationTokenSource();
                    // The token is passed only to Task.Run. Cancelling stops a probe that has not
                    // started yet, but a CanConnect call already running is not interrupted.
                    cancellationTokenSource = probeCancellationTokenSource;

                    await Task.Run(() =>
                    {
                        // The gateway is given the configured search address range and speed; a
                        // null result means nothing answered, and nothing is added.
                        connectedDeviceData = pumpGateway.CanConnect(deviceData, MinSearchDeviceAddress, MaxSearchDeviceAddress, DefaultConnectionSpeed);

                    }, probeCancellationTokenSource.Token);

                    if (connectedDeviceData != null)
                    {
                        addDeviceSuccess = AddAvailableDeviceData(connectedDeviceData, pumpGateway);
                    }
                }
            }
            catch (OperationCanceledException)  // catch any cancellation exception
            { }
            finally
            {
                // Clears the shared field only if it still holds this probe's source, so a probe
                // started in parallel keeps its own entry.
                Interlocked.CompareExchange(ref cancellationTokenSource, null, probeCancellationTokenSource);
                probeCancellationTokenSource?.Dispose();
            }

            return addDeviceSuccess;
        }

        /// <summary>
        /// An AddDevice failure, for example a duplicate id, is logged as a warning and reported as
        /// false instead of being thrown.
        /// </summary>
        private bool AddAvailableDeviceData(DeviceData deviceData, IPumpGateway pumpGateway)
        {
            bool addDeviceSuccess = true;
            try
            {
                _availableDevices.AddDevice(deviceData);
                _totalDevices++;
            }
            catch(Exception)
            {
                _logger.Warn(ResourceStrings.AddAvailableDeviceDataException);
                addDeviceSuccess = false;
            }

            return addDeviceSuccess;
        }

        /// <summary>
        /// Returns null and changes nothing when deviceId already equals ActiveDeviceId. With no
        /// active device that id is 0, so asking for id 0 also returns null.
        /// </summary>
        public async Task<DeviceData> ActivateDevice(uint deviceId)
        {
            DeviceData activatedDeviceData = null;

            try
            {
                if(deviceId != ActiveDeviceId)
                {
                    activateDeviceCancellationTokenSource = new CancellationTokenSource();

                    await Task.Run(() =>
                    {
                        // Runs first, so the old device is released even if the new one then fails
                        // to connect.
                        DisconnectDevice(ActiveDeviceId);

                        DeviceData newActiveDeviceData = _availableDevices.FindAvailableDevice(deviceId);

                        if(newActiveDeviceData != null)
                        {
                            activatedDeviceData = ActivateDevice(newActiveDeviceData);
                        }

                        // When the id is unknown or Connect fails, the broker ends up with no
                        // active device. The handlers are notified of null, because the old device
                        // was already disconnected.
                        if(activatedDeviceData == null)
                        {
                            ActiveDevice = null;
                        }
                    }, activateDeviceCancellationTokenSource.Token);
                }
            }
            catch(OperationCanceledException)
            {}
            finally
            {
                // Cleared so that a later Dispose does not cancel a source that has already been
                // disposed.
                activateDeviceCancellationTokenSource?.Dispose();
                activateDeviceCancellationTokenSource = null;
            }

            return activatedDeviceData;
        }

        /// <summary>
        /// Disconnects the current device, then clears ActiveDevice, which notifies handlers. Only
        /// cancellation exceptions are caught and logged.
        /// </summary>
        public void DeactivateActiveDevice()
        {
            try
            {
                DisconnectDevice(ActiveDeviceId);

                ActiveDevice = null;
            }
            catch(OperationCanceledException e)
            {
                _logger.Debug(ResourceStrings.DeactivateDeviceError + e.ToString());
            }
        }

        /// <summary>
        /// Connects without disconnecting any current device, and expects a non-null device,
        /// because GetPumpGatewayForDevice returns null for null. ActiveDevice changes only when
        /// Connect returns true.
        /// </summary>
        public DeviceData ActivateDevice(DeviceData deviceToActivate)
        {
            DeviceData activatedDevice = null;

            IPumpGateway pumpGateway = GetPumpGatewayForDevice(deviceToActivate);

            if(pumpGateway.Connect(deviceToActivate))
            {
                ActiveDevice = deviceToActivate;
                activatedDevice = deviceToActivate;
            }

            return activatedDevice;
        }

        /// <summary>
        /// An empty string when no device is active.
        /// </summary>
        public string ActiveDeviceChannel
        {
            get
            {
                string channel = "";

                if(ActiveDevice != null)
                {
                    channel = ActiveDevice.Channel;
                }

                return channel;
            }
        }

        /// <summary>
        /// 0 when no device is active.
        /// </summary>
        public uint ActiveDeviceType
        {
            get
            {
                uint deviceType = 0;

                if(ActiveDevice != null)
                {
                    deviceType = ActiveDevice.DeviceType;
                }

                return deviceType;
            }
        }

        private IPumpGateway SelronexPumpGateway { get; set; }

        /// <summary>
        /// Setting the value it already holds does nothing, so handlers are notified only on a
        /// change, including a change to null.
        /// </summary>
        public DeviceData ActiveDevice
        {
            get
            {
                return _activeDevice;
            }

            private set
            {
                if(value != _activeDevice)
                {
                    _activeDevice = value;

                    // Clearing the device leaves the last family and variant in config.
                    if(_activeDevice != null)
                    {
                        _config.DeviceFamily    = _activeDevice.DeviceFamily;
                        _config.DeviceVariant   = _activeDevice.DeviceVariant;
                    }

                    bool deviceChangedNotificationSent = false;

                    // Up to MAX_DEVICE_CHANGED_NOTIFY_ATTEMPTS passes; after ten failed passes the
                    // change goes unannounced, with no exception.
                    for(int i = 0; !deviceChangedNotificationSent && i < MAX_DEVICE_CHANGED_NOTIFY_ATTEMPTS; i++)
                    {
                        deviceChangedNotificationSent = TrySendDeviceChangedNotification();
                    }
                }
            }
        }

        /// <summary>
        /// Handlers are only queued and get _activeDevice as read at queue time. Their own
        /// exceptions never come back here. The catch covers failures while walking the list, such
        /// as a concurrent Register or Deregister changing it, which makes List enumeration throw.
        /// </summary>
        private bool TrySendDeviceChangedNotification()
        {
            bool notificationSent = false;
            
            try
            {
                foreach(Action<DeviceData> handler in _activeDeviceChangedHandlers)
                {
                    ThreadPool.QueueUserWorkItem(handler, _activeDevice, false);
                }
                
                notificationSent = true;
            }
            catch(Exception e)
            {
                _logger.Debug("Problem in connection broker with sending device changed notification: " + e.ToString());
            }

            return notificationSent;
        }

        /// <summary>
        /// The values from here down are defaults, replaced in the constructor when a "User" comms
        /// setting exists.
        /// </summary>
        public uint DefaultConnectionSpeed { get; set; } = 38400;

        public ushort DefaultDeviceAddress { get; set; } = 1;

        public ushort MinSearchDeviceAddress { get; set; } = 1;

        public ushort MaxSearchDeviceAddress { get; set; } = 5;

        /// <summary>
        /// 0 when no device is active, so callers cannot tell "none" from a device whose id is 0.
        /// </summary>
        public uint ActiveDeviceId
        {
            get
            {
                uint deviceId = 0;

                if(ActiveDevice != null)
                {
                    deviceId = ActiveDevice.DeviceId;
                }

                return deviceId;
            }
        }

        /// <summary>
        /// A newly added handler is invoked at once, on the caller's thread, with the current
        /// device. Null handlers and handlers already registered are ignored.
        /// </summary>
        public void RegisterForActiveDeviceNotification(Action<DeviceData> handler)
        {
            if(handler != null && !_activeDeviceChangedHandlers.Contains(handler))
            {
                _activeDeviceChangedHandlers.Add(handler);

                if (ActiveDevice != null)
                {
                    handler.Invoke(ActiveDevice);
                }
            }
        }

        public void DeregisterForActiveDeviceNotification(Action<DeviceData> handler)
        {
            if(handler != null && _activeDeviceChangedHandlers.Contains(handler))
            {
                _activeDeviceChangedHandlers.Remove(handler);
            }
        }

        /// <summary>
        /// Only cancels; each source is disposed by the method that created it.
        /// </summary>
        public void Dispose()
        {
            cancellationTokenSource?.Cancel();
            activateDeviceCancellationTokenSource?.Cancel();
        }

        public void ConnectionError(uint deviceID, uint deviceAddress)
        {
            // It is assumed that if the connection breaks, there is only one device that is connected.
            //      Thus compare the serial number and address of the de-powered device with the currently active device.
            if (ActiveDevice != null &&
                !ActiveDevice.InBootloader &&
                ActiveDevice.DeviceId == deviceID &&
                ActiveDevice.DeviceAddress == deviceAddress)
            {
                // Clearing notifies handlers, but Disconnect is not called on the gateway.
                ActiveDevice = null;
            }
        }

        /// <summary>
        /// Forgets the active device without calling Disconnect.
        /// </summary>
        public void DropConnection()
        {
            if (ActiveDevice != null)
            {
                ActiveDevice = null;
            }
        }

        private IPumpGateway GetPumpGatewayForDevice(DeviceData device)
        {
            IPumpGateway pumpGateway = null;

            if(device != null)
            {
                // Brand comparison ignores case. Every non-null device ends up with the Selronex
                // gateway; a null device gets null.
                if(device.Brand.ToUpper() == ResourceStrings.SelronexBrandNameConfigString.ToUpper())
                {
                    pumpGateway = SelronexPumpGateway;
                }
                else
                {
                    // BrandHint only decides whether a debug message is logged; the gateway chosen
                    // is the same either way.
                    if (_config.DeviceScanSettings.BrandHint.ToUpper() != ResourceStrings.SelronexBrandNameConfigString.ToUpper())
                    {
                        _logger.Debug("Unsupported brand retrieved from config. Defaulting to Selronex brand");
                    }

                    pumpGateway = SelronexPumpGateway;
                }
            }

            return pumpGateway;
        }
        /// <summary>
        /// Only devices still in the available set can be disconnected. A Selronex device goes to
        /// its gateway, and any other brand is only logged.
        /// </summary>
        private void DisconnectDevice(uint deviceId)
        {
            DeviceData deviceToDisconnect = _availableDevices.FindAvailableDevice(deviceId);

            if(deviceToDisconnect != null)
            {
                if(deviceToDisconnect.Brand.ToUpper() == ResourceStrings.SelronexBrandNameConfigString.ToUpper())
                {
                    SelronexPumpGateway.Disconnect(deviceToDisconnect);
                }
                else
                {
                    _logger.Debug(ResourceStrings.UnknownDeviceBrandDisconnectAttempt + deviceToDisconnect.Brand);
                }
            }
        }
    }
}
