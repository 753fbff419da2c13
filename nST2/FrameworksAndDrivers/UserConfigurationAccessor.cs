/*
 * Reads and writes user configuration registers on a pump and reports each reply as a named
 * parameter. ReadUserConfig opens a fresh high-priority transaction on every call and keeps its
 * id. It then runs each operation of Sequence through ReadRegisterValuesForParams, which issues
 * the read or write and records the register's name. Replies reach GotHoldingRegisters, which tags
 * them with the id of the last device used and hands them to the stored handler. Watt conversions
 * are passed straight to the full-scale converter.
 */
using System;
using System.Collections.Generic;
using DeviceDataModel;
using SolmeTor;
using InterfaceAdapters;
using InterfaceAdapters.DeviceInterfaces;
using ModbusDeviceInterfaces;
using PumpDataInterfaces;
using SystemLogger;

namespace nST2.FrameworksAndDrivers
{
    public class UserConfigurationAccessor : IUserConfigurationAccessor
    {
        private DeviceData _activeDevice;
        private ITransaction _transaction;
        /// <summary>
        /// Stays 0 until ReadUserConfig runs. Direct calls to ReadRegisterValuesForParams read
        /// under whichever id was stored last.
        /// </summary>
        private UInt64 transactionId = 0;
        private Action<IPumpDataParameter> _dataAvailableHandler;
        private IModbusFrameworkController _modbusController;
        private IFullScaleValuesConverter _fullScaleValuesConverter;
        private ISystemLogWrapper _logger;
        private IDictionary<ushort, string> _paramNameLookup = new Dictionary<ushort, string>();

        public UserConfigurationAccessor(IModbusFrameworkController modbusController, IFullScaleValuesConverter fullScaleValuesConverter, ISystemLogWrapper logger)
        {
            _modbusController = modbusController;
            _fullScaleValuesConverter = fullScaleValuesConverter;
            _logger = logger;
        }

        public Sequence Sequence { get; set; }

        public void ReadUserConfig(Action<IPumpDataParameter> dataAvailableHandler, DeviceData deviceData)
        {
            // nothing to do if we dont have a valid operation sequence
            if (Sequence?.Operations.Count > 0)
            {
                _dataAvailableHandler = dataAvailableHandler;

                // deviceData is dereferenced here, so it must be non-null whenever the sequence
                // has operations.
                _transaction = _modbusController.StartTransaction(deviceData.DeviceId, deviceData.Channel, TransactionPriority.HIGH, GotHoldingRegisters, null);
                transactionId = _transaction.TransactionId;

                foreach (Operation operation in Sequence.Operations)
                {
                    ReadRegisterValuesForParams(operation, deviceData);
                }
            }
        }

        public void ReadRegisterValuesForParams(Operation operation, DeviceData deviceData)
        {
            // switch on the operation passed in
            switch (operation.Type)
            {
                case "READ_HOLDING_REGISTERS":
                    // Register is parsed as decimal, and a bad value throws and aborts the rest of
                    // the sequence.
                    ReadHoldingRegisters(UInt16.Parse(operation.Register), operation.Length, deviceData);
                    break;
                case "WRITE_HOLDING_REGISTERS":
                    if (operation.Length > 0)
                    {
                        // Substring(2) strips a two-character prefix and the rest is parsed as
                        // hexadecimal, so "0x12" gives 18. Values shorter than two characters
                        // throw.
                        UInt16[] data_values = new UInt16[] { UInt16.Parse(operation.param1.Substring(2), System.Globalization.NumberStyles.HexNumber), UInt16.Parse(operation.param2.Substring(2), System.Globalization.NumberStyles.HexNumber) };
                        // Writes bypass the transaction through WriteHighPriorityData, and exactly
                        // two values are sent whatever the positive Length is.
                        WriteHoldingRegister(UInt16.Parse(operation.Register), data_values, deviceData);
                    }
                    break;
                default:
                    _logger.Debug("Failed to process unexpected modbus operation type");
                    break;
            }

            lock (this)
            {
                // The first name recorded for a register is kept, and later operations on it do
                // not replace it.
                if (!_paramNameLookup.ContainsKey(UInt16.Parse(operation.Register)))
                {
                    _paramNameLookup.Add(UInt16.Parse(operation.Register), operation.Type);
                }
            }
        }

        public int ConvertRegisterDataToWatts(int rawData)
        {
            return _fullScaleValuesConverter.RawRegisterDataToWatts(rawData);
        }

        public ushort ConvertWattsToRawRegisterData(float watts)
        {
            return _fullScaleValuesConverter.WattsToRawRegisterData(watts);
        }

        private void ReadHoldingRegisters(UInt16 register, UInt16 length, DeviceData deviceData)
        {
            if (deviceData != null)
            {
                // Recording the device here is what lets GotHoldingRegisters attach a DeviceId to
                // replies.
                _activeDevice = deviceData;
                _modbusController.ReadData(deviceData.DeviceAddress, deviceData.Channel, transactionId, register, length);
            }
        }

        public void WriteHoldingRegister(UInt16 register, UInt16[] dataValues, DeviceData deviceData)
        {
            if (deviceData != null)
            {
                _activeDevice = deviceData;
                _modbusController.WriteHighPriorityData(deviceData.DeviceId, deviceData.DeviceAddress, deviceData.Channel, register, dataValues);
            }
        }

        private void GotHoldingRegisters(IPumpDataParameter rxData)
        {
            IPumpDataParameter dataParameter = null;
            lock (this)
            {
                // Entries are never removed, so every later reply for a known address is delivered
                // again under the name first recorded.
                if (_paramNameLookup.ContainsKey(rxData.RawAddress) && _activeDevice != null)
                {
                    dataParameter = new PumpDataParameter(_activeDevice.DeviceId,  _paramNameLookup[rxData.RawAddress], rxData.RawAddress, rxData.RawData);
                    _dataAvailableHandler?.Invoke(dataParameter);
                }
            }
        }
    }
}
