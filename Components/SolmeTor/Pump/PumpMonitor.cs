using System;
using System.Collections.Generic;
using System.Linq;
using ConfigurationSettingsInterfaces;
using DeviceDataModel;
using DeviceDataModel.Profile;
using SolmeTor.Resources;
using CalriZa;
using ModbusDeviceInterfaces;
using ModbusFramework.Transactions;
using PumpDataInterfaces;
using SystemLogger;

namespace SolmeTor.Pump
{
    public class PumpMonitor : IPumpMonitor
    {
        private DeviceData _activeDevice;
        private readonly ParameterHandler _parameterHandler;
        private OperationSequenceValues _sequences;
        private IFullScaleValuesReader _fullScaleValuesReader;
        private int _statusValue;
        private int _alarmValue;
        /// <summary>
        /// Slightly under one second, so each poll starts before a whole second passes.
        /// </summary>
        private const int PollingInterval = 970;
        /// <summary>
        /// Bit 7 of the alarm register signals that an alarm is active.
        /// </summary>
        private const int AlarmStatusMask = 128;
        private Sequence monitorSequence;
        private ISystemLogWrapper _logger;

        public event EventHandler<DataCaptureValueGroupEventArgs> OnDataCapture;
        public IModbusFrameworkController ModbusController { get; set; }
        public event EventHandler<MonitorValuesGroupEventArgs> OnMonitors;

        public event Alarm OnAlarm;
        /// <summary>
        /// Empty default handlers let these events be raised without a null check; OnAlarm has none
        /// and is raised with a null check.
        /// </summary>
        public event FullScaleValuesUpdate OnFullScaleValues = delegate { };
        public event StatusReceived OnStatusReceived = delegate { };

        private IAppSettingsConfig SettingsConfig { get; set; }
        public IList<string> RequestedMonitorParameters = new List<string>();
        
        private IRequestScheduler RequestScheduler { get; set; }


        /// <summary>
        /// Initialises a new instance of the Pump Monitor
        /// </summary>
        public PumpMonitor(IModbusFrameworkController modbusController, IAppSettingsConfig settingsConfig,
            ISystemLogWrapper logger, IFullScaleValuesReader fullScaleValuesReader)
        {
            _sequences = new OperationSequenceValues { ParameterValues = new Dictionary<string, Dictionary<string, object>>() };
            SettingsConfig = settingsConfig;
            ModbusController = modbusController;
            _logger = logger;
            _fullScaleValuesReader = fullScaleValuesReader;
            _parameterHandler = new ParameterHandler();

            // _activeDevice is still null here; the dictionary is built again when a device is
            // set.
            _sequences.InitialiseDictionary(SettingsConfig.OperationSequences.Sequences, _activeDevice);
            // Values 64 and 5 are passed to the full scale reader unchanged.
            _fullScaleValuesReader.Init(64, 5);

            RequestScheduler = new RequestScheduler(modbusController, settingsConfig, _logger)
            {
                HandleDataReceivedFromPump = ProcessReceivedPumpData,
                ErrorReceived = ErrorResponseReceivedFromPump
            };
        }

        public void FilterMonitorData(IList<string> paramsToMonitor)
        {
            RequestedMonitorParameters = paramsToMonitor;
            // Replaces the log sequence for the active device; it is ignored while the scheduler
            // has no active device.
            RequestScheduler.RequestNewSequence(ResourceStrings.LogParamsSequenceConfigId, paramsToMonitor);
        }

        /// <summary>
        /// Process received pump data should be invoked following the reception of every pump response
        /// to ensure that monitoring accurately reports all the data from the pump
        /// </summary>
        /// <param name="rxData">A <see cref="IPumpDataParameter"/> object must contain a raw data object containing
        /// the raw register values to be processed in 2 byte chunks. It must also contain the parameter address
        /// e.g. 0046, 0500 or 1100 rather than 46, 5 or 11</param>
        private void ProcessReceivedPumpData(IPumpDataParameter rxData)
        {
            try
            {
                var profile = _parameterHandler.GetParameterProfileByRegister(SettingsConfig, rxData.RawAddress);

                var sequences = _parameterHandler.GetSequencesRelatingToParameter(SettingsConfig, profile);

                // Null means no relevant devices are set yet, so the response is dropped.
                if (sequences != null)
                {
                    ApplyParameterToRelevantSequences(rxData.RawData, profile, sequences);
                    HandleSequences();
                }
            }
            catch (Exception e)
            {
                // Every failure, including an unknown register, reaches the transaction callback
                // as a PumpMonitorException carrying only the message; the inner exception is
                // lost.
                throw new PumpMonitorException(e.Message);
            }
        }

        /// <summary>
        /// The modbus responses from the pump are handled from this central method.
        /// This method triggers the monitoring events if the expected data is received.
        /// <see cref="ParameterHandler.LogCollectionComplete"/> 
        /// </summary>
        private void HandleSequences()
        {
            // The log is checked first, before the monitor and status handlers clear or read
            // shared values.
            HandleLogCollection();
            HandleMonitorSequence();
            HandleStatusSequence();
            HandleAlarmSequence();
        }

        /// <summary>
        ///     creates a data capture item from the data retrieved by the data capture sequence.
        ///     This method is an Selronex pump specific method to ensure that the data capture will
        ///     always capture the expected list of data items.
        /// </summary>
        /// <returns>A populated <c>DataCaptureItem</c> object containing all the values for a given captured record</returns>
        private DataCaptureItem CreateDataItem()
        {
            var item = new DataCaptureItem(new List<DataCaptureParameter>());

            foreach (var operation in _sequences.ParameterValues[ResourceStrings.ParamsViewSequenceId])
                item.Params.Add(new DataCaptureParameter(operation.Key, operation.Value));

            return item;
        }

        /// <summary>
        ///     Applies a converted parameter to both sequences passed to this method
        /// </summary>
        /// <param name="registerValues">The values to which the parameter should be applied</param>
        /// <param name="parameter">The crafted parameter to be processed</param>
        /// <param name="relevantSequences">The operation sequences which the parameter is a part of</param>
        private void ApplyParameterToRelevantSequences(ushort[] registerValues, DeviceParameterProfile parameter,
            IEnumerable<Sequence> relevantSequences)
        {
            if (relevantSequences == null)
                throw new PumpMonitorException("No sequences supplied for applying parameter in pump monitor");
            // Materialised once so the sequence query runs a single time for Any and for the loop.
            IList<Sequence> sequences = (relevantSequences as IList<Sequence>) ?? relevantSequences.ToList();
            if (parameter != null && sequences.Any())
            {
                // Only the first register word is scaled, even for parameters that span several
                // registers.
                int rawValue = registerValues[0];

                foreach (var sequence in sequences)
                {
                    double scaledValue;
                    if (string.IsNullOrEmpty(parameter.ScaleType))
                    {
                        scaledValue = rawValue;
                    }
                    else
                    {
                        // Scaling rules come from the full scale reader, selected by the
                        // parameter's scale type.
                        scaledValue = _fullScaleValuesReader.ScaleData(rawValue, parameter.ScaleType);
                    }
                    _sequences.AddValueToDictionary(parameter, sequence, scaledValue);
                }
                // Runs after every applied value, so the status string is rebuilt as soon as the
                // last status register arrives.
                _parameterHandler.GetSystemStatus(ref _sequences, SettingsConfig);
            }
        }

        /// <summary>
        ///     Method to handle monitor sequence completion
        /// </summary>
        private void HandleMonitorSequence()
        {
            // Throws a NullReferenceException if no monitor sequence has been chosen for the
            // active device yet.
            if (_sequences.ParameterValues[ResourceStrings.MonitorParameterConfigId].Count ==
                monitorSequence.Operations.Count)
            {
                OnOnMonitors(new MonitorValuesGroupEventArgs
                {
                    MonitoredParameters = _sequences.ParameterValues[ResourceStrings.MonitorParameterConfigId]
                });
                // Cleared after raising the event; subscribers receive the same dictionary, so
                // they must copy it before returning.
                _sequences.ParameterValues[ResourceStrings.MonitorParameterConfigId].Clear();
            }
        }

        private void HandleAlarmSequence()
        {
            if (_parameterHandler.AlarmValuePresent(_sequences))
            {
                var alarmValue = int.Parse(
                    _sequences.ParameterValues[ResourceStrings.AlarmSequenceName][ResourceStrings.AlarmParameterName]
                        .ToString());
                // Raised only on a change; the first reading of zero raises nothing because the
                // stored value also starts at zero.
                if (_alarmValue != alarmValue)
                {
                    OnAlarm?.Invoke(_activeDevice.DeviceAddress,
                        (alarmValue & AlarmStatusMask) > 0);
                    _alarmValue = alarmValue;
                }
            }
        }

        private void HandleStatusSequence()
        {
            if (_parameterHandler.StatusValuePresent(_sequences))
            {
                var statusValue =
                    int.Parse(
                        _sequences.ParameterValues[ResourceStrings.StatusSequenceId][
                            ResourceStrings.SystemStatusReferenceId].ToString());
                if (_statusValue != statusValue)
                {
                    // Only the low byte of the status word is passed on as the status register.
                    OnStatusReceived(_activeDevice.DeviceAddress, (DeviceStatusRegister)(statusValue & byte.MaxValue));
                    _statusValue = statusValue;
                }
            }
        }

        /// <summary>
        ///     Method to handle the data log sequence
        /// </summary>
        private void HandleLogCollection()
        {
            // The data log is raised only when at least one parameter is requested and all of
            // them, plus the derived status, are present.
            if (RequestedMonitorParameters.Any() && _parameterHandler.LogCollectionComplete(RequestedMonitorParameters,
                    _sequences.ParameterValues, SettingsConfig)
            )
            {
                OnOnDataLog(new DataCaptureValueGroupEventArgs
                {
                    DataCaptureParameters = _sequences.ParameterValues[ResourceStrings.LogParamsSequenceConfigId]
                });
                // The dictionary passed in the event is cleared right after raising it, so
                // subscribers must copy what they keep.
                _sequences.ParameterValues[ResourceStrings.LogParamsSequenceConfigId].Clear();
            }
        }

        /// <summary>
        /// Starts the continuous pump monitoring polling cycle.
        /// </summary>
        public void Start(byte pumpAddress = 0x01)
        {
            try
            {
                RequestScheduler.BeginRequestPolling(PollingInterval, pumpAddress);
            }
            catch (InvalidCastException e)
            {
                // A failed cast when starting the transaction is wrapped with a specific message.
                throw new PumpMonitorException(ResourceStrings.PumpMonitorInvalidTransactionType, e);
            }
        }

        private void ErrorResponseReceivedFromPump()
        {
        }

        protected virtual void OnOnMonitors(MonitorValuesGroupEventArgs e)
        {
            OnMonitors?.Invoke(this, e);
        }

        protected virtual void OnOnDataLog(DataCaptureValueGroupEventArgs e)
        {
            OnDataCapture?.Invoke(this, e);
        }

        private DeviceParameterProfile GetParameterProfileByRegister(ushort regAddress)
        {
            return
                SettingsConfig.DeviceParameterConfig.DeviceParameters.First(x => x.Register == regAddress);
        }

        public void RequestParameterSet(IList<string> parameterList)
        {
            // The parameter view sequence is replaced, not merged, in the shared configuration.
            var data = SettingsConfig.OperationSequences.GetOperationSequence(ResourceStrings.ParamsViewSequenceId);
            if (data != null)
            {
                SettingsConfig.OperationSequences
                .Sequences.Remove(data);
            }
            var newSequence = new Sequence
            {
                Id = ResourceStrings.ParamsViewSequenceId,
                Operations = new List<Operation>(),
                Pumps = new List<DeviceDataModel.Pump>(_parameterHandler.RelevantDevices)
            };
            foreach (var param in parameterList)
                newSequence.Operations.Add(new Operation { Register = param, Type = "read" });
            SettingsConfig.OperationSequences
                .Sequences.Add(newSequence);

            // Rebuilt so the dictionary gains a slot for the new parameter view sequence.
            _sequences.InitialiseDictionary(SettingsConfig.OperationSequences.Sequences, _activeDevice);

            RequestScheduler.RequestNewSequence(ResourceStrings.ParamsViewSequenceId, parameterList);
        }

        /// <summary>
        /// Setter for monitoring initialisation
        /// </summary>
        /// <param name="device"></param>
        public void NewActiveDevice(DeviceData device)
        {
            try
            {
                _activeDevice = device;
                // Forgotten as at the start, so the new device's status and alarm are passed on.
                _statusValue = 0;
                _alarmValue = 0;

                var sequences = SettingsConfig.OperationSequences.Sequences.Where(x => x.Id == ResourceStrings.MonitorParameterConfigId).ToList();

                // Reset first, so a null device leaves no relevant devices and incoming data is
                // ignored.
                _parameterHandler.RelevantDevices = new List<DeviceDataModel.Pump>();
                if (device != null)
                {
                    _parameterHandler.RelevantDevices.Add(new DeviceDataModel.Pump{ Family = device.DeviceFamily, Variant = device.DeviceVariant});
                    _sequences.InitialiseDictionary(SettingsConfig.OperationSequences.Sequences, _activeDevice);

                    // Throws when no monitor sequence matches this family and variant; the catch
                    // below only logs it and leaves the previous sequence in place.
                    monitorSequence = sequences.First(x => x.Pumps.Any(y => y.Variant == device.DeviceVariant
                                                                            && y.Family == device.DeviceFamily));

                    // Setting the device makes the scheduler reload its sequences and, if polling,
                    // restart its transaction.
                    RequestScheduler.ActiveDevice = device;
                }
            }
            catch
            {
                _logger.Error("Error obtaining pump monitor sequence for new active device.");
            }
        }
    }
}
