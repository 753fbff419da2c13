/*
 * Drives a parameter-set upload to a pump over Modbus as a state machine that is advanced by
 * driver and response-handler events. Update parses the file into grouped register writes, then
 * BeginUpdate opens a top-priority session, sets service mode and reads status. A status reply
 * with the changed flag starts the write phase, which sends one command per acknowledged reply.
 * After the last command, EndUpdate sends the finishing sequence and checks for a latched fault.
 * Open must be called before Update, because Open supplies the driver that every later step uses.
 * Retries share one counter, which is reset only when an update begins and when it ends.
 */
using System;
using System.Collections;
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.EventArgs;
using ModbusDeviceInterfaces.ResponseHandler;
using PumpUpdater;
using PumpUpdaterInterfaces;
using SystemLogger;

namespace ParamSetUpdater
{
    public class ParameterSetUpdater : IParameterSetUpdater
    {
        public ParameterSetUpdater(
            ISoftwareUpdateProgressNotifier updateProgressNotifier,
            IResponseHandlerFactory responseHandlerFactory,
            ISystemLogWrapper logger
        )
        {
            _updateProgressNotifier = updateProgressNotifier;
            _responseHandlerFactory = responseHandlerFactory;
            // The dispatcher is built with the default slave address, and Open later rebinds it to
            // the driver and the chosen slave.
            _messageDispatcher = new PumpMessageDispatcher(SLAVE_ADDRESS);
            _updateState = ParamSetUpdateState.Idle;
            _logger = logger;
            // Its own errors go out through the notifier too, where the wrapper hears them.
            OnUpdateError += updateProgressNotifier.NotifyUpdateError;
        }

        public void Open(IModbusDriverWrapper driver, byte slave = SLAVE_ADDRESS)
        {
            _updateState = ParamSetUpdateState.Idle;
            Address = slave;
            _driver = driver;
            // Read replies and write confirmations both go to the same handler, so in the write
            // phase either kind counts as an acknowledgement.
            _driver.GotDataFromRegisters += MasterGotInputRegisters;
            _driver.UpdatedRegisters += MasterGotInputRegisters;
            _driver.NoReply += MasterNoReply;
            _driver.ErrorReply += MasterErrorReply;
            _commandCounter = 0;
            _retryCount = RETRY_ATTEMPTS;
            _messageDispatcher.Open(driver, slave);
        }

        /// <summary>
        /// Only moves the state to Identify. In that state ProcessResponses ignores replies, but
        /// error and no-reply events still raise OnUpdateError through the default branch.
        /// </summary>
        public void Identify(PumpIdentified callback)
        {
            _updateState = ParamSetUpdateState.Identify;
        }

        public void Update(byte[] bin, byte[] dat = null)
        {
            var paramSetParser = new ParameterSetParser();

            // optimized data (i.e. to allow write across two pages)
            _paramCommands = paramSetParser.Load(bin).Commands;

            BeginUpdate();
        }

        public void Abort()
        {
            _updateState = ParamSetUpdateState.Idle;
            _driver?.EndTopPrioritySession();
        }

        public event UpdateError OnUpdateError = delegate { };

        public byte Address { get; private set; }

        public void Dispose()
        {
            _driver?.EndTopPrioritySession();

            if (_driver != null)
            {
                _driver.GotDataFromRegisters -= MasterGotInputRegisters;
                _driver.UpdatedRegisters -= MasterGotInputRegisters;
                _driver.NoReply -= MasterNoReply;
                _driver.ErrorReply -= MasterErrorReply;
            }
        }

        private void BeginUpdate()
        {
            try
            {
                _retryCount = RETRY_ATTEMPTS;
                _updateState = ParamSetUpdateState.Start;
                SetupModbusSession();
                SetServiceMode();
                // The first status read waits ten seconds, and its reply is handled in the Start
                // state.
                ReadStatus(TEN_SECONDS_IN_MS);
            }
            catch
            {
                OnUpdateError?.Invoke(ErrorReason.InitializationError);
            }
        }

        private void EndUpdate()
        {
            // The shared retry counter is reset here, so the finishing phase gets a full budget of
            // 20 attempts whatever the write phase used.
            _retryCount = RETRY_ATTEMPTS;
            _updateState = ParamSetUpdateState.End;
            try
            {
                _messageDispatcher.ClearSystemCommandRegister();

                _messageDispatcher.RestoreFactoryDefault();

                _messageDispatcher.WriteSlaveAddress(Address);

                _messageDispatcher.ClearSystemCommandRegister();

                _messageDispatcher.StoreParameterChanges();

                _messageDispatcher.PumpGeneralReset(FIVE_SECONDS_IN_MS);

                // The reply to this check comes back on the command register and is handled by
                // HandleResponseInEndUpdateState, which either finishes the update or repeats the
                // check.
                _messageDispatcher.CheckForLatchedFault(FIVE_SECONDS_IN_MS);
            }
            catch
            {
                OnUpdateError?.Invoke(ErrorReason.UpdateFinishingError);
            }
        }

        private void SetupModbusSession()
        {
            // The handler feeds the same dispatch methods as the driver events, so replies reach
            // ProcessResponses whether they arrive through the session or through the driver.
            var handler = _responseHandlerFactory.GetResponseHandler();

            handler.GotInputRegister += MasterGotInputRegister;
            handler.GotInputRegisters += MasterGotInputRegisters;
            handler.GotHoldingRegister += MasterGotInputRegister;
            handler.GotHoldingRegisters += MasterGotInputRegisters;
            handler.WroteHoldingRegisters += MasterGotInputRegisters;
            handler.NoReply += MasterNoReply;
            handler.ErrorReply += MasterErrorReply;
            _driver.StartTopPrioritySession(handler);
        }

        private void SetServiceMode()
        {
            _messageDispatcher.SetServiceMode();
        }

        private void ReadStatus(ulong waitDelayMs = 0)
        {
            try
            {
                _messageDispatcher.ReadStatus(waitDelayMs);
            }
            catch
            {
                OnUpdateError?.Invoke(ErrorReason.StatusReadError);
            }
        }

        private void HandleResponseInStartUpdateState(ushort registerAddress, ushort registerValue)
        {
            if (registerAddress == SLAVE_STATUS_REGISTER)
            {
                // The first write is sent only when bit 0x100 of the status value is set. Replies
                // from other registers in this state are ignored.
                if ((registerValue & STATUS_CHANGED_FLAG) == STATUS_CHANGED_FLAG)
                {
                    _updateProgressNotifier.NotifyUpdateBegin(0, _paramCommands.Count);
                    _updateState = ParamSetUpdateState.WriteParams;
                    // Sends the command at index _commandCounter. Its reply then arrives in the
                    // WriteParams state.
                    _paramCommands = SendParamCommand(_paramCommands);
                }
                else
                {
                    HandleStatusChangeFailure();
                }
            }
        }

        private void HandleStatusChangeFailure()
        {
            // _retryCount starts at 20, so the 20th failure brings it to 0 and reports the error.
            // Before that, the status is read again 19 times with no delay.
            if (--_retryCount <= 0)
            {
                _logger.Debug("Status changed error during parameter set upgrade");
                OnUpdateError?.Invoke(ErrorReason.StatusReadError);
            }
            else
            {
                ReadStatus();
            }
        }

        private void HandleResponseInEndUpdateState(ushort registerAddress, ushort registerValue)
        {
            if (registerAddress == SLAVE_COMMAND_REGISTER)
            {
                // While bit 0x200 stays set the check repeats; if it is still set when retries run
                // out the session ends and the error is reported.
                if ((registerValue & LATCHED_FAULT_FLAG) == LATCHED_FAULT_FLAG)
                {
                    if (--_retryCount <= 0)
                    {
                        _logger.Debug("Latched fault detected during parameter set upgrade");
                        // A fatal completion skips the completion notice, and the error is sent
                        // straight to the notifier instead of through OnUpdateError.
                        UpdateComplete(true);
                        _updateProgressNotifier.NotifyUpdateError(ErrorReason.UpdateFinishingError);
                    }
                    else
                    {
                        _messageDispatcher.CheckForLatchedFault();
                    }
                }
                else
                {
                    UpdateComplete(false);
                }
            }
        }

        private void UpdateComplete(bool fatalError = false)
        {
            // Ending the session before the notifier is called means that a listener reacting to
            // completion finds the driver already released from this updater's priority session.
            _driver.EndTopPrioritySession();
            _updateState = ParamSetUpdateState.Idle;
            if (!fatalError)
            {
                _updateProgressNotifier.NotifyUpdateComplete();
            }
        }

        private void HandleResponseInWriteParamsState()
        {
            // Any reply in this state counts as success for the current command, whatever its
            // address or value. For example, with 3 commands, the first two replies send the
            // commands at index 1 and 2, and the third reply makes the counter 3, which starts
            // EndUpdate.
            _updateProgressNotifier.NotifyUpdateProgress(0, ++_commandCounter, 1);
            if (_commandCounter >= _paramCommands.Count)
            {
                EndUpdate();
            }
            else
            {
                _paramCommands = SendParamCommand(_paramCommands);
            }
        }

        private ArrayList SendParamCommand(ArrayList commands)
        {
            // An out-of-range index sends nothing. The same list is returned unchanged, so callers
            // that reassign _paramCommands keep the same contents.
            if (_commandCounter < commands.Count)
            {
                var message = (ParameterSetParser.Registers)commands[_commandCounter];
                _driver.WriteRegisters(Address, message.Address, message.Value);
            }

            return commands;
        }

        private void MasterErrorReply(object sender, ErrorReplyEventArgs e)
        {
            ProcessErrorResponse(e.RequestAddress);
        }

        private void MasterNoReply(object sender, NoReplyEventArgs e)
        {
            ProcessNoReplyResponse(e.RequestAddress);
        }

        private void MasterGotInputRegister(object sender, ReadWriteEventArgs e)
        {
            ProcessResponses(e.RegisterAddress, e.RegisterValue);
        }

        private void MasterGotInputRegisters(object sender, ReadWriteMultiEventArgs e)
        {
            // Only the first value of a multi-register reply is passed on. The status and fault
            // checks test that first value only.
            ProcessResponses(e.RegisterAddress, e.RegisterValues[0]);
        }

        private void ProcessResponses(ushort registerAddress, ushort registerValue)
        {
            switch (_updateState)
            {
                case ParamSetUpdateState.Start:
                    HandleResponseInStartUpdateState(registerAddress, registerValue);
                    break;
                case ParamSetUpdateState.WriteParams:
                    HandleResponseInWriteParamsState();
                    break;
                case ParamSetUpdateState.End:
                    HandleResponseInEndUpdateState(registerAddress, registerValue);
                    break;
                case ParamSetUpdateState.Idle:
                    break;
                case ParamSetUpdateState.Identify:
                    break;
            }
        }

        private void ProcessErrorResponse(ushort registerAddress)
        {
            switch (_updateState)
            {
                case ParamSetUpdateState.Start:
                    // In Start, only a failed status read is retried. A failure at any other
                    // address, such as the service-mode write, reports the error at once.
                    if (registerAddress == SLAVE_STATUS_REGISTER)
                    {
                        HandleStatusChangeFailure();
                    }
                    else
                    {
                        OnUpdateError?.Invoke(ErrorReason.ErrorReply);
                    }

                    break;
                case ParamSetUpdateState.End:
                    OnUpdateError?.Invoke(ErrorReason.ErrorReply);
                    break;
                case ParamSetUpdateState.WriteParams:
                    // A failed write is not counted as progress, so the same command is sent
                    // again.
                    HandleFailureCaseInWriteParamsState(ErrorReason.ErrorReply);
                    break;
                case ParamSetUpdateState.Idle:
                default:
                    OnUpdateError?.Invoke(ErrorReason.ErrorReply);
                    break;
            }
        }

        private void ProcessNoReplyResponse(ushort registerAddress)
        {
            switch (_updateState)
            {
                case ParamSetUpdateState.Start:
                    if (registerAddress == SLAVE_STATUS_REGISTER)
                    {
                        HandleStatusChangeFailure();
                    }
                    else
                    {
                        OnUpdateError?.Invoke(ErrorReason.NoReply);
                    }

                    break;
                case ParamSetUpdateState.End:
                    OnUpdateError?.Invoke(ErrorReason.NoReply);
                    break;
                case ParamSetUpdateState.WriteParams:
                    HandleFailureCaseInWriteParamsState(ErrorReason.NoReply);
                    break;
                case ParamSetUpdateState.Idle:
                default:
                    OnUpdateError?.Invoke(ErrorReason.NoReply);
                    break;
            }
        }

        public void HandleFailureCaseInWriteParamsState(ErrorReason errorReason)
        {
            // _retryCount is not reset after a successful write, so the 20 attempts are a budget
            // shared by all commands in the write phase and not a budget for each command.
            if (--_retryCount <= 0)
            {
                UpdateComplete(true);
                _updateProgressNotifier.NotifyUpdateError(errorReason);
            }
            else
            {
                _paramCommands = SendParamCommand(_paramCommands);
            }
        }

        private ISoftwareUpdateProgressNotifier _updateProgressNotifier;
        private IResponseHandlerFactory _responseHandlerFactory;
        private ParamSetUpdateState _updateState;
        private IModbusDriverWrapper _driver;
        private ISystemLogWrapper _logger;
        private int _commandCounter;
        private ushort _retryCount;
        /// <summary>
        /// Holds ParameterSetParser.Registers items indexed by _commandCounter. Update replaces
        /// this list.
        /// </summary>
        private ArrayList _paramCommands = new ArrayList();

        private IPumpMessageDispatcher _messageDispatcher;

        private const byte SLAVE_ADDRESS = 0x01;
        private const ulong FIVE_SECONDS_IN_MS = 5000;
        private const ulong TEN_SECONDS_IN_MS = 10000;
        private const int RETRY_ATTEMPTS = 20;

        private const ushort SLAVE_STATUS_REGISTER = 0x60;
        private const ushort SLAVE_COMMAND_REGISTER = 0x63;
        /// <summary>
        /// Bit tested in the status register value to move from Start to WriteParams.
        /// </summary>
        private const int STATUS_CHANGED_FLAG = 0x100;
        /// <summary>
        /// Bit tested in the command register value during End. While it is set, the latched-fault
        /// check repeats.
        /// </summary>
        private const int LATCHED_FAULT_FLAG = 0x200;

        /// <summary>
        /// The normal flow is Idle, Start, WriteParams, End, then back to Idle through
        /// UpdateComplete. Identify is entered only through Identify.
        /// </summary>
        private enum ParamSetUpdateState
        {
            Idle,
            Identify,
            Start,
            WriteParams,
            End
        };
    }
}
