/*
 * Runs a pump's bearing conditioning cycle over Modbus. It writes the service-key, system-command
 * and conditioning-command registers, each looked up by name in the app settings, and reports the
 * phase it reads back from a status register. Setup must run first: it records the device, ends
 * earlier transactions on the old channel, opens a high-priority transaction for writes and a
 * normal-priority one for status, both answered by DataAvailableHandler, and requests the status.
 * Start and stop are blocking sequences with one-second pauses; the async wrappers run them on the
 * thread pool. Each status reply is mapped to a phase from 0 to 4 and raised through
 * OnBearingConditioningStatusAvailable.
 */
using System.Threading.Tasks;
using ConfigurationSettingsInterfaces;
using CoreComponents.BoundaryInterfaces;
using DeviceDataModel.Profile;
using ModbusDeviceInterfaces;
using PumpDataInterfaces;

namespace InterfaceAdapters.BearingConditioning
{
    public class BearingConditioningGateway : IBearingConditioningGateway
    {
        /// <summary>
        /// Carries phases 1 to 4, or 0 when the reply is not one of the four recognised values.
        /// </summary>
        public event System.Action<ushort> OnBearingConditioningStatusAvailable;

        public async Task StartBearingConditioningAsync()
        {
            await Task.Run(() => StartBearingConditioning());
        }

        public void StartBearingConditioning()
        {
            // The caller is blocked for at least four seconds: two one-second pauses in
            // EnterServiceMode and one after each conditioning command.
            EnterServiceMode();

            // Set System Command to Brim & then set to run to reset & get current status
            SetSystemCommand(STOP_PUMP_COMMAND);

            // The first transmission on a
            // comms board (either JJRCB or RJCB) connected to the 978 would NAK.
            SendBearingConditioningCommand(BRIM_PHASE1);
            // This will set brim phase 1
            SendBearingConditioningCommand(BRIM_PHASE1);
            // Set System Command to run & start bearing conditioning cycle
            SetSystemCommand(START_PUMP_COMMAND);

            // The status read uses _requestStatusTransaction, and its reply arrives at
            // DataAvailableHandler.
            RequestBearingConditioningStatus();
        }

        public async Task StopBearingConditioningAsync()
        {
            await Task.Run(() => StopBearingConditioning());
        }

        public void StopBearingConditioning()
        {
            // Stopping blocks for about two seconds because of the pauses in EnterServiceMode.
            EnterServiceMode();
            
            SetSystemCommand(STOP_PUMP_COMMAND);
        }

        /// <summary>
        /// Does nothing if the status parameter is not configured or Setup has not opened a status
        /// transaction.
        /// </summary>
        public void RequestBearingConditioningStatus()
        {
            DeviceParameterProfile parameter;
            parameter = _appSettingsConfig.GetDeviceParameter(BRIM_STATUS_PARAM);
            if(parameter != null && _requestStatusTransaction != null)
            {
                _modbusController.ReadData(
                    _deviceAddress, 
                    _deviceChannelName, 
                    _requestStatusTransaction.TransactionId, 
                    (ushort)parameter.Register, 
                    (ushort)parameter.Length);
            }
        }

        public void Setup(
            uint deviceId,
            ushort deviceAddress, 
            string deviceChannelName)
        {
            _deviceId = deviceId;
            _deviceAddress = deviceAddress;
            
            // Earlier transactions are ended with the old channel name, so this must happen before
            // _deviceChannelName is overwritten below.
            if(_transaction != null)
            {
                _modbusController.EndTransaction(
                    _deviceChannelName, 
                    _transaction.TransactionId);
            }

            if(_requestStatusTransaction != null)
            {
                _modbusController.EndTransaction(
                    _deviceChannelName, 
                    _requestStatusTransaction.TransactionId);
            }

            _deviceChannelName = deviceChannelName;

            // With deviceId 0 or no channel name, no new transactions are opened and no status is
            // requested.
            if(deviceId > 0 && !string.IsNullOrEmpty(deviceChannelName))
            {
                _transaction = _modbusController.StartTransaction(
                    deviceId, 
                    deviceChannelName, 
                    TransactionPriority.High,
                    DataAvailableHandler);

                _requestStatusTransaction = _modbusController.StartTransaction(
                    deviceId,
                    deviceChannelName,
                    TransactionPriority.Normal,
                    DataAvailableHandler);

                RequestBearingConditioningStatus();
            }
        }

        public BearingConditioningGateway(
            IModbusFrameworkController modbusController,
            IAppSettingsConfig appSettingsConfig)
        {
            _modbusController = modbusController;
            _appSettingsConfig = appSettingsConfig;
        }

        /// <summary>
        /// Writes one word to the brim_command register on the current write transaction, then
        /// waits one second even when the parameter is not configured.
        /// </summary>
        private void SendBearingConditioningCommand(ushort conditioningPhaseToSet)
        {
            DeviceParameterProfile parameter;
            parameter = _appSettingsConfig.GetDeviceParameter(BRIM_COMMAND_PARAM);
            if(parameter != null)
            {
                _modbusController.WriteData(
                    _deviceId,
                    _deviceAddress,
                    _deviceChannelName,
                    (ushort)parameter.Register,
                    new ushort[] {conditioningPhaseToSet},
                    _transaction);
            }
            System.Threading.Thread.Sleep(ONE_SECOND_IN_MS);
        }

        /// <summary>
        /// Writes 0 and then commandData to the system_command register. The transaction returned
        /// by each WriteData replaces _transaction and is used for later writes.
        /// </summary>
        private void SetSystemCommand(ushort commandData)
        {
            DeviceParameterProfile parameter;
            parameter = _appSettingsConfig.GetDeviceParameter(SYSTEM_COMMAND_PARAM);
            if(parameter != null)
            {
                _transaction = _modbusController.WriteData(
                    _deviceId,
                    _deviceAddress,
                    _deviceChannelName,
                    (ushort)parameter.Register,
                    new ushort[] {0},
                    _transaction);

                // Set command store to desired state
                _transaction = _modbusController.WriteData(
                    _deviceId,
                    _deviceAddress,
                    _deviceChannelName,
                    (ushort)parameter.Register,
                    new ushort[] {commandData},
                    _transaction);
            }
        }

        /// <summary>
        /// Recognises one-bit values as phases: 1 gives 1, 2 gives 2, 4 gives 3 and 8 gives 4. Any
        /// other value gives 0, and if a phase was active before, service mode is exited first; for
        /// example, phase 3 followed by a reply of 0 exits service mode and raises 0.
        /// </summary>
        private void DataAvailableHandler(IPumpDataParameter dataParameter)
        {
            // Get current brim phase
            switch(dataParameter.RawData[0])
            {
                case 1:
                    _currentPhase = 1;
                    break;
                case 2:
                    _currentPhase = 2;
                    break;
                case 4:
                    _currentPhase = 3;
                    break;
                case 8:
                    _currentPhase = 4;
                    break;
                default:
                    //Set brim_phase to 0 if received data is not applicable
                    if(_currentPhase > 0)
                    {
                        ExitServiceMode();
                    }
                    _currentPhase = 0;
                    break;
            }
            OnBearingConditioningStatusAvailable?.Invoke(_currentPhase);
        }

        /// <summary>
        /// Writes the two key words to the high and low key registers in that order, with a
        /// one-second pause after each.
        /// </summary>
        private void EnterServiceMode()
        {
            DeviceParameterProfile parameter;
            parameter = _appSettingsConfig.GetDeviceParameter(SERVICE_KEY_HIGH_PARAM);
            if(parameter != null)
            {
                _modbusController.WriteData(
                    _deviceId,
                    _deviceAddress,
                    _deviceChannelName,
                    (ushort)parameter.Register,
                    new ushort[] {18433},
                    _transaction);
            }
            System.Threading.Thread.Sleep(ONE_SECOND_IN_MS);

            parameter = _appSettingsConfig.GetDeviceParameter(SERVICE_KEY_LOW_PARAM);
            if(parameter != null)
            {
                _modbusController.WriteData(
                    _deviceId,
                    _deviceAddress,
                    _deviceChannelName,
                    (ushort)parameter.Register,
                    new ushort[] {10582},
                    _transaction);
            }
            System.Threading.Thread.Sleep(ONE_SECOND_IN_MS);
        }

        /// <summary>
        /// Writes two zero words starting at the service_key_high register, with no pause
        /// afterwards.
        /// </summary>
        private void ExitServiceMode()
        {
            DeviceParameterProfile parameter;
            parameter = _appSettingsConfig.GetDeviceParameter(SERVICE_KEY_HIGH_PARAM);
            if(parameter != null)
            {
                _modbusController.WriteData(
                    _deviceId,
                    _deviceAddress,
                    _deviceChannelName,
                    (ushort)parameter.Register,
                    new ushort[] {0, 0},
                    _transaction);
            }
        }

        /// <summary>
        /// These names are looked up with GetDeviceParameter; if one is missing, the matching read
        /// or write is silently skipped.
        /// </summary>
        private const string SERVICE_KEY_HIGH_PARAM = "service_key_high";
        private const string SERVICE_KEY_LOW_PARAM = "service_key_low";
        private const string BRIM_COMMAND_PARAM = "brim_command";
        private const string SYSTEM_COMMAND_PARAM = "system_command";
        private const string BRIM_STATUS_PARAM = "brim_run_in_status";

        #region Brim Status Display Values
        private const int ONE_SECOND_IN_MS = 1000;
        private const int TWO_SECONDS_IN_MS = 2000;
        #endregion

        private IModbusFrameworkController _modbusController;
        private IAppSettingsConfig _appSettingsConfig;
        /// <summary>
        /// Replaced by the transaction returned from each write in SetSystemCommand.
        /// </summary>
        private ITransaction _transaction;
        private ITransaction _requestStatusTransaction;
        private uint _deviceId;
        private ushort _deviceAddress;
        private string _deviceChannelName;

        #region Brim Command Data Values
        /// <summary>
        /// BRIM_PHASE1 and STOP_PUMP_COMMAND share the value 1 but are written to different
        /// registers.
        /// </summary>
        private const ushort BRIM_PHASE1 = 1;
        private const ushort STOP_PUMP_COMMAND = 1;
        private const ushort START_PUMP_COMMAND = 2;
        #endregion

        #region Brim Status Values
        /// <summary>
        /// 0 means no conditioning phase is active.
        /// </summary>
        private ushort _currentPhase;
        #endregion
    }
}
