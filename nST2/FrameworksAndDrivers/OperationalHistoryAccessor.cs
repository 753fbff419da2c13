/*
 * Issues Modbus reads and writes to one active pump for operational and extended history, and
 * turns raw register replies into named parameters. Setting ActiveDevice to a different device
 * opens a high-priority transaction whose reply callback is GotHoldingRegisters. Reads then go out
 * on that transaction, and each requested register is recorded in _paramNameLookup. When a reply
 * matches a recorded address, it is wrapped with the device id and recorded name, handed to the
 * caller's handler and removed from the lookup. Reads do nothing until Sequence or ExtendedHistory
 * is set.
 */
using System;
using System.Collections.Generic;
using DeviceDataModel;
using ModbusDeviceInterfaces;
using InterfaceAdapters;
using PumpDataInterfaces;
using SystemLogger;

namespace nST2.FrameworksAndDrivers
{
    public class OperationalHistoryAccessor : IOperationalHistoryAccessor
    {
        private IModbusFrameworkController _modbusController;
        /// <summary>
        /// Only ReadOperationalHistoryData replaces this, and only when its sequence is non-empty,
        /// so extended-history replies go to whatever handler was stored last.
        /// </summary>
        private Action<IPumpDataParameter> _dataAvailableHandler;
        private ITransaction _transaction;
        /// <summary>
        /// Maps each register address to the name its reply is reported under. The read methods
        /// fill it, GotHoldingRegisters consumes it, and the read and reply paths access it under
        /// lock(this).
        /// </summary>
        private IDictionary<ushort, string> _paramNameLookup = new Dictionary<ushort, string>();

        private ISystemLogWrapper _logger;
        private DeviceData _activeDevice;

        public OperationalHistoryAccessor(IModbusFrameworkController modbusController, ISystemLogWrapper logger)
        {
            _modbusController = modbusController;
            _logger = logger;
        }

        public Sequence Sequence { get; set; }

        public ExtendedHistory ExtendedHistory { get; set; }

        public void ApplySequence(Sequence sequence)
        {
            Sequence = sequence;
        }

        public DeviceData ActiveDevice
        {
            get => _activeDevice;
            set
            {
                // A new transaction is opened only when the device changes, so repeated calls for
                // the same pump share one transaction.
                if (value != _activeDevice)
                {
                    _activeDevice = value;

                    if (_activeDevice != null)
                    {
                        _transaction = _modbusController.StartTransaction(_activeDevice.DeviceId, _activeDevice.Channel, TransactionPriority.HIGH, GotHoldingRegisters, null);
                    }
                    else
                    {
                        // Clearing the device drops pending names, so late replies are ignored.
                        // _transaction is kept, but reads and writes are skipped while no device
                        // is set.
                        _paramNameLookup?.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Assigns through ActiveDevice, so a new transaction is started when the device differs
        /// from the current one.
        /// </summary>
        public void ReadOperationalHistoryData(Action<IPumpDataParameter> dataAvailableHandler, DeviceData activeDevice)
        {
            // set the active device to selected device
            ActiveDevice = activeDevice;

            // A null Sequence makes the lifted comparison false, so nothing is read, although
            // ActiveDevice has already been updated above.
            if (Sequence?.Operations.Count > 0)
            {
                _dataAvailableHandler = dataAvailableHandler;

                // read and display bu_and_id parameters
                foreach (Operation operation in Sequence.Operations)
                {
                    switch (operation.Type)
                    {
                        case "READ_HOLDING_REGISTERS":
                            // Register is parsed as decimal here, and a non-numeric value throws
                            // and stops the remaining operations.
                            ReadHoldingRegisters(UInt16.Parse(operation.Register), operation.Length);
                            break;
                        case "WRITE_HOLDING_REGISTERS":
                            if (operation.Length > 0)
                            {
                                int startAddress = Convert.ToInt32(operation.Register, 10);
                                // Exactly two values are written, param1 then param2, whatever the
                                // positive Length is. Each is parsed as hex with or without a 0x
                                // prefix, so "0x12" gives 18.
                                UInt16[] data_values = new UInt16[] { (UInt16)Convert.ToInt32(operation.param1, 16), (UInt16)Convert.ToInt32(operation.param2, 16) };

                                WriteHoldingRegister((UInt16)startAddress, data_values);
                            }
                            break;
                        default:
                            _logger.Debug("Failed to process unexpected modbus operation type");
                            break;
                    }

                    lock (this)
                    {
                        // The first name recorded for an address is kept, and write operations are
                        // recorded under their type as well.
                        if (!_paramNameLookup.ContainsKey(UInt16.Parse(operation.Register)))
                        {
                            _paramNameLookup.Add(UInt16.Parse(operation.Register), operation.Type);
                        }
                    }
                }
            }
        }

        public void ReadExtendedHistoryData(Action<IPumpDataParameter> dataAvailableHandler, DeviceData activeDevice)
        {
            ActiveDevice = activeDevice;

            if (ActiveDevice != null && ExtendedHistory != null)
            {
                if (ExtendedHistory.HistoryParams?.Count > 0)
                {
                    foreach (HistoryParams histParam in ExtendedHistory.HistoryParams)
                    {
                        ReadHoldingRegisters(UInt16.Parse(histParam.Register), histParam.Length);
                        try
                        {
                            lock (this)
                            {
                                if (_paramNameLookup.ContainsKey(UInt16.Parse(histParam.Register)))
                                {
                                    // Unlike the operational path, an existing entry is
                                    // overwritten, so the extended-history operation name wins for
                                    // a shared register.
                                    _paramNameLookup[UInt16.Parse(histParam.Register)] = histParam.Operation;
                                }
                                else
                                {
                                    _paramNameLookup.Add(UInt16.Parse(histParam.Register), histParam.Operation);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            _logger.Debug($"Problem reading extended history data: {e.Message}");
                        }
                    }
                }
            }
        }

        private void ReadHoldingRegisters(UInt16 register, UInt16 length)
        {
            // Without a transaction there is no id to read under, so the read is skipped until a
            // device has been set.
            if (ActiveDevice != null && _transaction != null)
            {
                _modbusController.ReadData(ActiveDevice.DeviceAddress, ActiveDevice.Channel, _transaction.TransactionId, register, length);
            }
        }

        public void WriteHoldingRegister(UInt16 register, UInt16[] values)
        {
            if (ActiveDevice != null)
            {
                _modbusController.WriteData(ActiveDevice.DeviceId, ActiveDevice.DeviceAddress, ActiveDevice.Channel, register, values, _transaction);
            }
        }

        private void GotHoldingRegisters(IPumpDataParameter rxData)
        {
            IPumpDataParameter dataParameter = null;

            lock (this)
            {
                // Replies for unrecorded addresses, or arriving after the device is cleared, are
                // dropped.
                if (ActiveDevice != null && _paramNameLookup.ContainsKey(rxData.RawAddress))
                {
                    dataParameter = new PumpDataParameter(ActiveDevice.DeviceId, _paramNameLookup[rxData.RawAddress], rxData.RawAddress, rxData.RawData);
                    _dataAvailableHandler?.Invoke(dataParameter);
                    // Removing the entry after delivery means a repeat reply for the same address
                    // is ignored until it is requested again.
                    _paramNameLookup.Remove(rxData.RawAddress);
                }
            }
        }

        public void WriteData(ushort destinationAddress, ushort[] dataToWrite, DeviceData activeDevice)
        {
            ActiveDevice = activeDevice;
            WriteHoldingRegister(destinationAddress, dataToWrite);
        }

        public void ResetHistory(Sequence sequence, DeviceData activeDevice)
        {
            ActiveDevice = activeDevice;

            foreach (Operation historyOpRequest in sequence.Operations)
            {
                // Only operations typed exactly WRITE_HOLDING_REGISTER are written. The register
                // here is parsed as hex, so "10" means 16. "8000" comes back from ToInt16 as
                // -32768, and the UInt16 cast restores it to 32768.
                if (historyOpRequest.Type == "WRITE_HOLDING_REGISTER")
                {
                    short startAddress = Convert.ToInt16(historyOpRequest.Register, 16);
                    // One value is written per operation, and param2 is not used.
                    int dataValue = Convert.ToInt32(historyOpRequest.param1, 16);

                    WriteHoldingRegister((UInt16)startAddress, new UInt16[] { (UInt16)dataValue });
                }
            }
        }
    }
}
