using DeviceDataModel;
using ModbusDeviceInterfaces;
using Common;
using System;
using System.Collections.Generic;
using ConfigurationSettingsInterfaces;
using DeviceDataModel.Profile;
using SolmeTor.Resources;
using SystemLogger;
using System.Linq;
using ModbusDeviceInterfaces.ResponseHandler;
using PumpDataInterfaces;

namespace SolmeTor.Pump
{
    public class RequestScheduler : IRequestScheduler
    {
        #region fields

        private DeviceData _activeDevice;
        private readonly object _lockObject = new object();
        private ITransaction _modbusTransaction;
        private bool _monitoring;
        private List<string> _requestedParameters = new List<string>();
        private List<Sequence> _sequencesForActiveDevice = new List<Sequence>();
        private IAppSettingsConfig _settingsConfig;
        private ISystemLogWrapper _logger;
        private readonly IModbusFrameworkController _driver;

        #endregion

        #region properties

        /// <summary>
        /// Represents the device which is currently 
        /// active and polled in request scheduler
        /// </summary>
        public DeviceData ActiveDevice
        {
            // Setting a null device throws inside GetSequencesForActiveDevice.
            get => _activeDevice;
            set
            {
                lock (_lockObject)
                {
                    var wasMonitoring = _monitoring;
                    _monitoring = false;
                    _activeDevice = value;
                    GetSequencesForActiveDevice();
                    // Monitoring is switched off before the new transaction starts and back on inside
                    // it, so ticks skip the device change.
                    if (wasMonitoring)
                    {
                        InitMonitorTransaction();
                    }
                }
            }
        }

        public Action ErrorReceived { get; set; }

        public Action<IPumpDataParameter> HandleDataReceivedFromPump { get; set; }

        public TimerWrapper RequestTimer { get; set; }

        #endregion

        #region functions
        /// <summary>
        /// Initialises the request scheduler
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="settingsConfig"></param>
        public RequestScheduler(IModbusFrameworkController driver, IAppSettingsConfig settingsConfig, ISystemLogWrapper logger)
        {
            _driver = driver;
            _settingsConfig = settingsConfig;
            _logger = logger;
            // Created disabled; BeginRequestPolling sets the real interval and starts it.
            RequestTimer = new TimerWrapper(1000, TimerPollStatus_Tick, false);
        }

        /// <summary>
        /// Method creates a new sequence which is then added to the list of sequences in the system
        /// for monitoring 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="chosenParameters">The sequence values which should be added to the new sequence</param>
        public void RequestNewSequence(string id, ICollection<string> chosenParameters)
        {
            // Without an active device the request is ignored, and nothing is queued for later.
            if (ActiveDevice != null)
                lock (_lockObject)
                {
                    var newSequence = InitSequence(id, chosenParameters);

                    var existingSequence = GetSequenceWithSameId(id);

                    // Only a sequence with the same id for the same family and variant is
                    // replaced; others are kept.
                    if (existingSequence != null)
                        _sequencesForActiveDevice.Remove(existingSequence);

                    _sequencesForActiveDevice.Add(newSequence);
                }
        }

        /// <summary>
        /// Finds the first sequence containing the same Id as the one provided
        /// </summary>
        /// <param name="id">The id of the sequence already present in the sequences for active device</param>
        /// <returns></returns>
        private Sequence GetSequenceWithSameId(string id)
        {
            return _sequencesForActiveDevice.FirstOrDefault(x => x.Id == id 
                                                                 && x.Pumps.Any(y => y.Family == ActiveDevice.DeviceFamily
                                                                 && y.Variant == ActiveDevice.DeviceVariant));
        }

        /// <summary>
        /// Creates a new sequence based upon the collected monitor parameters from the pump monitor
        /// </summary>
        /// <param name="id">The new sequence id</param>
        /// <param name="chosenParameters">The parameters of the new sequence</param>
        /// <returns>The new sequence</returns>
        private Sequence InitSequence(string id, ICollection<string> chosenParameters)
        {
            var newSequence = new Sequence
            {
                Id = id,
                Operations = new List<Operation>(),
                Pumps = new List<DeviceDataModel.Pump>
                {
                    new DeviceDataModel.Pump { Family = ActiveDevice.DeviceFamily, Variant = ActiveDevice.DeviceVariant }
                }
            };

            foreach (var parameter in chosenParameters)
            {
                newSequence.Operations.Add(new Operation { Register = parameter, Type = "read" });
            }

            return newSequence;
        }

        /// <summary>
        /// slaveAddress is not used; requests go to the active device's address.
        /// </summary>
        public void BeginRequestPolling(int interval, byte slaveAddress)
        {
            _modbusTransaction = InitMonitorTransaction();
                
            RequestTimer.Interval = interval;
            RequestTimer.Enabled = true;
        }
        
        /// <summary>
        /// Init the monitoring transaction. This Has the highest priority to ensure monitoring
        /// always takes place regardless of the other transactions queued
        /// </summary>
        public ITransaction InitMonitorTransaction()
        {
            // Throws if ActiveDevice is null, so a device must be set before polling begins.
            _modbusTransaction = _driver.StartTransaction(ActiveDevice.DeviceId,
                ActiveDevice.Channel, TransactionPriority.High, HandleDataReceivedFromPump, ErrorReceived);

            _monitoring = true;

            return _modbusTransaction;
        }

        /// <summary>
        /// Requests a given type of action from the pump such as read or write
        /// </summary>
        /// <param name="sequence">The sequence composed of different operation types such as read/write</param>
        public void RequestSequenceValues(Sequence sequence)
        {
            if (ActiveDevice != null)
                lock (_lockObject)
                {
                    try
                    {
                        // An empty sequence is only logged, so a cleared parameter list stops
                        // polling for that sequence.
                        if (sequence.Operations.Count > 0)
                        {
                            string register = string.Empty;
                            foreach (Operation operation in sequence.Operations)
                            {
                                // One bad register is logged and skipped, so the rest of the
                                // sequence is still requested.
                                try
                                {
                                    register = operation.Register;
                                    RequestValuesForRegister(register);
                                }
                                catch (Exception e)
                                {
                                    _logger.Debug($"Problem requesting values for register ({register}) in request scheduler: {e.Message}");
                                }
                            }
                        }
                        else
                            _logger.Debug(ResourceStrings.EmptyLogParameterMessage);
                    }
                    catch
                    {
                        // ignored
                    }
                }
        }

        /// <summary>
        /// Returns the register profile which matches the identifier passed as parameter if found
        /// </summary>
        /// <param name="register"></param>
        /// <returns>The <see cref="DeviceParameterProfile"/> which represents the details of a register</returns>
        private DeviceParameterProfile GetParameterProfileByRegister(string register)
        {
            try
            {
                var profile =
                    _settingsConfig.DeviceParameterConfig.DeviceParameters?.FirstOrDefault(
                        x => x.Identifier == register);

                return profile;
            }
            catch (Exception e)
            {
                _logger.Debug("Configuration Error: " + e);
            }

            return null;
        }

        
        /// <summary>
        /// Gets all the sequences containing the active device type
        /// </summary>
        public void GetSequencesForActiveDevice()
        {
            lock (_lockObject)
                _sequencesForActiveDevice = _settingsConfig.OperationSequences.Sequences.Where(x =>
                        x.Pumps.Any(y => y.Variant == ActiveDevice.DeviceVariant && y.Family == ActiveDevice.DeviceFamily) && x.Monitor == true)
                    .ToList();
        }

        /// <summary>
        /// Performs the request for the pump read input registers
        /// </summary>
        /// <param name="address">The address of the registers</param>
        /// <param name="length">The length of the registers</param>
        private bool ReadInputRegisters(ushort address, ushort length = 1)
        {
            bool successful = true;
            try
            {
                _driver.ReadData(ActiveDevice.DeviceAddress, ActiveDevice.Channel,
                    _modbusTransaction.TransactionId, address, length);
            }
            catch (OperationCanceledException)
            {
                // A cancelled read is reported as false, not as an exception.
                successful = false;
            }

            return successful;
        }
        
        /// <summary>
        /// Convenience method to contain most of the logic based upon the requesting of a single modbus
        /// register value. This method handles all of the required elements for a read request
        /// </summary>
        private void RequestValuesForRegister(string register)
        {
            try
            {
                var profile = GetParameterProfileByRegister(register);
                // A missing profile becomes a null reference here, which is reported as parameter
                // not found.
                ReadInputRegisters((ushort)profile.Register, (ushort)profile.Length);
            }
            catch
            {
                throw new PumpMonitorException(ResourceStrings.RequestedParameterNotFoundMessage);
            }
        }
        
        /// <summary>
        /// Defines the monitoring sequence request and timing of the poll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerPollStatus_Tick(object sender, EventArgs e)
        {
            // Taken under the same lock as sequence changes, so a tick never sees a half-replaced
            // list; RequestSequenceValues locks it again, which the same thread is allowed to do.
            lock (_lockObject)
                if (_monitoring && ActiveDevice != null)
                {
                    foreach (var currentSequence in _sequencesForActiveDevice)
                    {
                        RequestSequenceValues(currentSequence);
                    }
                }
        }

        #endregion
    }
}
