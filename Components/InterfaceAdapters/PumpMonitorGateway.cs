/*
 * Adapts an IPumpMonitor device source to the application. It subscribes to the monitor's events
 * once a device is active, converts raw capture and monitor values into PumpMonitorItem objects,
 * and routes them through DataConsumer, which is this instance by default, to the registered
 * handlers. Capture data goes to a single DataCaptureHandler, while monitor data is cached per
 * parameter and sent to every handler in a list. Status and alarm events are raised to the
 * subscribers added by StartUpdateMonitoring. ActiveDeviceHandler must run before subscribing has
 * any effect, because PumpMonitorSubscribe does nothing until a device is connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SystemLogger;

using CalriZa;

using DeviceDataModel;
using DeviceDataModel.Monitor;

using CoreComponents.DomainEntities;
using CoreComponents.BoundaryInterfaces;

using ConfigurationSettingsInterfaces;

using InterfaceAdapters.Resources;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.Converters;

namespace InterfaceAdapters
{
    public class PumpMonitorGateway : IPumpMonitorGateway, IPumpMonitorDataConsumer, IDisposable
    {
        public PumpMonitorGateway(IPumpMonitor pumpMonitor,
                                  IAppSettingsConfig settingsConfig, 
                                  ISystemLogWrapper logger,
                                  IParameterDataCache paramDataCache)
        {
            // Each dependency is checked here, so later methods use these fields without null
            // checks.
            _pumpMonitor = pumpMonitor ?? throw new ArgumentNullException("pumpMonitor");
            _settingsConfig = settingsConfig ?? throw new ArgumentNullException("settingsConfig");
            _logger = logger ?? throw new ArgumentNullException("logger");
            _paramDataCache = paramDataCache ?? throw new ArgumentNullException("paramDataCache");
            _monitorDataHandler = new List<Action<DataCaptureItem>>();

            // Events reach handlers through DataConsumer, so assigning another consumer redirects
            // both capture and monitor items, and setting it to null drops them.
            DataConsumer = this;
        }
     
        private PumpControlAndStatusConverter _pumpControlAndStatusConverter = new PumpControlAndStatusConverter();
        private PumpMonitorDataConverter _pumpMonitorDataConverter = new PumpMonitorDataConverter();

        public event Action<PumpStatusData> OnPumpStatusData;
        public event Action<bool> OnAlarmSetState;
        public IPumpMonitorDataConsumer DataConsumer { get; set; }

        /// <summary>
        /// <see cref="CoreComponents.BoundaryInterfaces.IPumpMonitorGateway"/>
        /// </summary>
        public void FilterMonitorData(DataCaptureFilter filter)
        {
            var paramNames = new List<string>();
            try
            {
                // Only entries flagged for logging or charting are sent, as their raw Parameter
                // names. Any failure, including a null filter or a null list, is rethrown as a new
                // Exception that keeps only the message.
                paramNames = filter.ParamsToCapture.Where(item => item.Log || item.Chart).Select(item => item.Parameter).ToList();

                _pumpMonitor.FilterMonitorData(paramNames);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lets status arrive from outside the monitor's events. Unlike
        /// PumpMonitor_OnStatusReceived, it does not check MonitoringStatus.
        /// </summary>
        public void HandleStatus(DeviceStatusRegister status)
        {
            OnPumpStatusData?.Invoke(_pumpControlAndStatusConverter.ConvertStatus(status));
        }

        public void HandleAlarmState(bool active)
        {
            OnAlarmSetState?.Invoke(active);
        }

        /// <summary>
        /// <see cref="CoreComponents.BoundaryInterfaces.IPumpMonitorGateway"/>
        /// </summary>
        public void StartUpdateMonitoring(Action<PumpStatusData> statusHandler, Action<bool> alarmSetStateHandler)
        {
            // Handlers are added with +=, so calling this twice with the same delegates delivers
            // each event twice until StopUpdateMonitoring clears the events.
            OnPumpStatusData += statusHandler;
            OnAlarmSetState += alarmSetStateHandler;

            PumpMonitorSubscribe();

            MonitoringStatus = true;
        }

        public void AddParameterHandler(Action<DataCaptureItem> handler)
        {
            ParameterHandler = handler;
        }

        /// <summary>
        /// <see cref="CoreComponents.BoundaryInterfaces.IPumpMonitorGateway"/>
        /// </summary>
        public void StopUpdateMonitoring()
        {
            PumpMonitorUnsubscribe();

            MonitoringStatus = false;

            // Setting the events to null removes every subscriber, including any added other than
            // through StartUpdateMonitoring.
            OnPumpStatusData = null;

            OnAlarmSetState = null;
        }

        /// <summary>
        /// Each call while connected drops the earlier subscription first, so every event is
        /// delivered once.
        /// </summary>
        public void PumpMonitorSubscribe()
        {
            try
            {
                // Before ActiveDeviceHandler has run, nothing is subscribed and _subscribed stays
                // false.
                if (_deviceConnected)
                {
                    PumpMonitorUnsubscribe();
                    _pumpMonitor.Start(1);

                    _pumpMonitor.OnDataCapture += PumpMonitor_OnDataCapture;
                    _pumpMonitor.OnFullScaleValues += PumpMonitor_OnFullScaleValues;
                    _pumpMonitor.OnAlarm += PumpMonitor_OnAlarm;
                    _pumpMonitor.OnMonitors += PumpMonitor_OnMonitors;
                    _pumpMonitor.OnStatusReceived += PumpMonitor_OnStatusReceived;

                    _subscribed = true;
                }
            }
            catch
            {
                // Failures while starting the monitor or subscribing are logged at debug level and
                // are not rethrown.
                _logger.Debug(ResourceStrings.PumpMonitorInvalidTransactionType);
            }
        }

        private void PumpMonitor_OnStatusReceived(ushort address, DeviceStatusRegister status)
        {
            // Status is forwarded only while MonitoringStatus is true, which StartUpdateMonitoring
            // sets after subscribing.
            if (MonitoringStatus && OnPumpStatusData != null)
            {
                OnPumpStatusData.Invoke(_pumpControlAndStatusConverter.ConvertStatus(status));
            }
        }

        private void PumpMonitor_OnAlarm(ushort address, bool alarmActive)
        {
            OnAlarmSetState?.Invoke(alarmActive);
        }

        private void PumpMonitor_OnFullScaleValues(double voltage, double current, double temperature, double frequency)
        {
        }

        private void PumpMonitor_OnDataCapture(object sender, DataCaptureValueGroupEventArgs e)
        {
            // Capture items keep the timestamp carried by the event, while monitor items are
            // stamped with local time on arrival.
            var loggingItem = new PumpMonitorItem()
            {
                TimeStamp = e.TimeStamp
            };

            UpdateDataCaptureParameters(e, ref loggingItem);

            DataConsumer?.LoggableDataAvailable(loggingItem);
        }
        
        private void PumpMonitor_OnMonitors(object sender, MonitorValuesGroupEventArgs e)
        {
            var loggingItem = new PumpMonitorItem()
            {
                TimeStamp = DateTime.Now
            };

            // Each monitored value is cached under its key before the item is built, so
            // IParameterDataCache readers see the value even when no monitor handler is
            // registered.
            foreach (var parameter in e.MonitoredParameters)
            {
                _paramDataCache.AddParameter(parameter.Key, parameter.Value);
            }

            UpdateMonitorParameters(e, ref loggingItem);

            DataConsumer?.MonitorDataAvailable(loggingItem);
        }

        private void UpdateMonitorParameters(MonitorValuesGroupEventArgs e, ref PumpMonitorItem loggingItem)
        {
            foreach (var parameter in e.MonitoredParameters)
            {
                loggingItem.Params.Add(new PumpMonitorParameter(parameter.Key, parameter.Value));
            }
        }

        private void UpdateDataCaptureParameters(DataCaptureValueGroupEventArgs e, ref PumpMonitorItem loggingItem)
        {
            foreach (var parameter in e.DataCaptureParameters)
            {
                loggingItem.Params.Add(new PumpMonitorParameter(parameter.Key, parameter.Value));
            }
        }

        /// <summary>
        /// Only one capture handler is held: AddDataCaptureHandler replaces any earlier one, and
        /// RemoveLoggingDataHandler clears it whatever handler is passed.
        /// </summary>
        public Action<DataCaptureItem> DataCaptureHandler { get; private set; }

        public void AddDataCaptureHandler(Action<DataCaptureItem> handler)
        {
            DataCaptureHandler = handler;
        }

        public void RemoveLoggingDataHandler(Action<PumpMonitorItem> handler)
        {
            DataCaptureHandler = null;
        }

        public void AddMonitorDataHandler(Action<DataCaptureItem> handler)
        {
            // Monitor handlers are kept in a list, so several can listen. Adding the same delegate
            // twice makes it run twice, and Remove takes out only its first occurrence.
            _monitorDataHandler.Add(handler);
        }

        public void RemoveMonitorDataHandler(Action<DataCaptureItem> handler)
        {
            _monitorDataHandler.Remove(handler);
        }

        public IList<Action<DataCaptureItem>> MonitorDataHandler => _monitorDataHandler;

        public void ParameterDataAvailable(PumpMonitorItem monitorItem)
        {
            if (MonitorDataHandler != null)
            {
                // Converts the item once and passes the same converted item to every monitor
                // handler, in registration order.
                var item = _pumpMonitorDataConverter.ConvertMonitorItem(monitorItem);

                foreach (var handler in MonitorDataHandler)
                {
                    handler.Invoke(item);
                }
            }
        }

        public void LoggableDataAvailable(PumpMonitorItem monitorItem)
        {
            // The item is converted even when no capture handler is set.
            var item = _pumpMonitorDataConverter.ConvertMonitorItem(monitorItem);

            if (DataCaptureHandler != null)
            {
                DataCaptureHandler.Invoke(item);
            }
        }

        public void MonitorDataAvailable(PumpMonitorItem monitorItem)
        {
            var item = _pumpMonitorDataConverter.ConvertMonitorItem(monitorItem);

            if (MonitorDataHandler != null)
            {
                foreach (var handler in MonitorDataHandler)
                {
                    handler.Invoke(item);
                }
            }
        }

        private void PumpMonitorUnsubscribe()
        {
            // Handlers are detached only if a subscription was recorded, but _subscribed is always
            // cleared.
            if (_subscribed && _pumpMonitor != null)
            {
                _pumpMonitor.OnDataCapture -= PumpMonitor_OnDataCapture;
                _pumpMonitor.OnFullScaleValues -= PumpMonitor_OnFullScaleValues;
                _pumpMonitor.OnAlarm -= PumpMonitor_OnAlarm;
                _pumpMonitor.OnMonitors -= PumpMonitor_OnMonitors;
                _pumpMonitor.OnStatusReceived -= PumpMonitor_OnStatusReceived;
            }

            _subscribed = false;
        }

        public void Dispose()
        {
            // Disposing only detaches the event handlers; it does not stop the monitor or clear
            // the handler list.
            PumpMonitorUnsubscribe();
        }

        public void RequestParameters(IList<string> parameterList)
        {
            _pumpMonitor.RequestParameterSet(parameterList);
        }

        /// <summary>
        /// Marks the device as connected, then subscribes afresh.
        /// </summary>
        public void ActiveDeviceHandler(DeviceData device)
        {
            _pumpMonitor.NewActiveDevice(device);
            _deviceConnected = true;

            PumpMonitorSubscribe();
        }

        #region Private properties
        private IPumpMonitor _pumpMonitor;
        private ISystemLogWrapper _logger;
        /// <summary>
        /// Gates status forwarding in PumpMonitor_OnStatusReceived. Because it is a public field,
        /// outside code can change it too.
        /// </summary>
        public bool MonitoringStatus;

        private bool _subscribed;

        public Action<DataCaptureItem> ParameterHandler;

        public bool monitoringStatus;

        private readonly List<Action<DataCaptureItem>> _monitorDataHandler;
        /// <summary>
        /// Set by ActiveDeviceHandler and never cleared in this class; it decides whether
        /// PumpMonitorSubscribe does anything.
        /// </summary>
        private bool _deviceConnected;
        private IAppSettingsConfig _settingsConfig;
        private IParameterDataCache _paramDataCache;
        #endregion
    }
}
