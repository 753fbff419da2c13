/*
 * Polls a pump's warning word and two extended registers, one register per reply, over a single
 * Modbus transaction, then matches the three values against the configured warning specification
 * and passes the result to the caller's callback. ReadData loads the specification, opens a
 * transaction whose replies come back through GotHoldingRegisters, and reads the first register.
 * Each reply reaches DataAvailable, which stores it under the current stage and requests the next
 * register; the third reply triggers ProcessReceivedAlertData. The stage, stored replies, handler
 * and transaction id are shared between these calls and guarded by lock(this). Nothing is read or
 * processed while no active device is set.
 */
using System;
using ConfigurationSettingsInterfaces;
using System.Collections.Generic;
using ConnectionManagerInterfaces;
using CoreComponents.BoundaryInterfaces;
using DeviceDataModel;
using DeviceDataModel.Alerts;
using ModbusDeviceInterfaces;
using PumpDataInterfaces;

namespace InterfaceAdapters.Alerts
{
    /// <summary>
    /// Same three-stage read as the fault gateway, but it uses the warning specification and tags
    /// results as warning alerts.
    /// </summary>
    public class WarningAlertsGateway : IWarningsAlertsDisplayGateway, IPumpDataConsumer
    {
        /// <summary>
        /// Entries are overwritten and never removed, so once the basic and first extended stages
        /// have stored their replies in a cycle, the decode finds all three keys.
        /// </summary>
        private Dictionary<ProcessingStage, IPumpDataParameter> _alertDataLookup = new Dictionary<ProcessingStage, IPumpDataParameter>();

        private enum ProcessingStage
        {
            IDLE = 0,
            BASIC_ALERT_DATA,
            EXTENDED_DATA1,
            EXTENDED_DATA2
        };
        /// <summary>
        /// Starts at IDLE (0) until the first ReadData, so an early reply falls into the IDLE case
        /// and is ignored.
        /// </summary>
        private ProcessingStage _currentProcessingStage;

        /// <summary>
        /// Reloads the specification on each call and starts a new transaction. Each read starts
        /// again at the basic stage.
        /// </summary>
        public void ReadData(Action<AlertsData> dataAvailableHandler)
        {
            lock(this)
            {
                if(_activeDevice != null)
                {
                    Init();
                    // Set before the read is issued so the first reply is filed under
                    // BASIC_ALERT_DATA.
                    _currentProcessingStage = ProcessingStage.BASIC_ALERT_DATA;

                    // Replaced on every call, so only the most recent caller's handler receives
                    // the result.
                    _dataAvailableHandler = dataAvailableHandler;

                    _transaction = _driverAccessor.StartTransaction(
                        _activeDevice.DeviceId,
                        _activeDevice.Channel,
                        TransactionPriority.Normal,
                        GotHoldingRegisters);

                    // Kept so the follow-up reads in DataAvailable go out on this same
                    // transaction.
                    TransactionId = _transaction.TransactionId;

                    // Each stage reads a length of one register, and only RawData[0] of each reply
                    // is decoded.
                    ReadHoldingRegisters(Convert.ToUInt16(_alertsSpecificationData.Register), Convert.ToUInt16(1));
                }
            }
        }

        private void ReadHoldingRegisters(ushort register, ushort length)
        {
            try
            {
                if(_activeDevice != null)
                {
                    // A throw from the driver is swallowed here, and the stage stays where the
                    // caller set it.
                    _driverAccessor.ReadData(_activeDevice.DeviceAddress, _activeDevice.Channel, TransactionId, register, length);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passed to StartTransaction as the reply callback; replies that arrive after the active
        /// device has been cleared are dropped.
        /// </summary>
        private void GotHoldingRegisters(IPumpDataParameter rxData)
        {
            if(_activeDevice != null)
            {
                DataAvailable(rxData);
            }
        }

        public void Reset()
        {
            lock(this)
            {
                _currentProcessingStage = ProcessingStage.IDLE;
            }
        }

        public void DataAvailable(IPumpDataParameter parameter)
        {
            lock(this)
            {
                if(_activeDevice != null)
                {
                    // Each reply is stored under the current stage before the stage advances. Here
                    // the extended reads call the driver directly, so exceptions are not swallowed
                    // as they are in ReadHoldingRegisters.
                    _alertDataLookup[_currentProcessingStage] = parameter;
                    switch(_currentProcessingStage)
                    {
                        case ProcessingStage.BASIC_ALERT_DATA:
                        {
                            _currentProcessingStage = ProcessingStage.EXTENDED_DATA1;
                            _driverAccessor.ReadData(
                                _activeDevice.DeviceAddress,
                                _activeDevice.Channel,
                                TransactionId,
                                _alertsSpecificationData.ExtendedRegister1,
                                1);

                            break;
                        }
                        case ProcessingStage.EXTENDED_DATA1:
                        {
                            _currentProcessingStage = ProcessingStage.EXTENDED_DATA2;
                            _driverAccessor.ReadData(
                                _activeDevice.DeviceAddress,
                                _activeDevice.Channel,
                                TransactionId,
                                _alertsSpecificationData.ExtendedRegister2,
                                1);
                            break;
                        }
                        // A reply that arrives after Reset is ignored.
                        case ProcessingStage.IDLE:
                        {
                            break;
                        }
                        // Reached at EXTENDED_DATA2.
                        default:
                        {
                            ProcessReceivedAlertData();
                            // Back at IDLE, any further reply is ignored until ReadData starts a
                            // new cycle.
                            _currentProcessingStage = ProcessingStage.IDLE;
                            break;
                        }
                    }
                }
            }
        }

        public void ProcessReceivedAlertData()
        {
            AlertsData data = null;
            if(_activeDevice != null)
            {
                lock(this)
                {
                    var alertData = _alertDataLookup[ProcessingStage.BASIC_ALERT_DATA].RawData[0];
                    var extendedData1 = _alertDataLookup[ProcessingStage.EXTENDED_DATA1].RawData[0];
                    var extendedData2 = _alertDataLookup[ProcessingStage.EXTENDED_DATA2].RawData[0];

                    data = DecodeFaultData(alertData, extendedData1, extendedData2);

                }

                // A null result, from a zero warning word or no entry with a set bit, means the
                // callback is not invoked at all.
                if(data != null)
                {
                    _dataAvailableHandler?.Invoke(data);
                }
            }
        }

        /// <summary>
        /// Returns null for a zero warning word. The first full match wins; otherwise the last
        /// entry with a set bit is returned.
        /// </summary>
        public AlertsData DecodeFaultData(ushort alertData, ushort extendedData1, ushort extendedData2)
        {
            AlertsData alertsData = null;
            if(alertData != 0)
            {
                var currentAlertFound = false;
                // Entry order decides the result. For example, with alert 0x0005, an entry with
                // Value 0x0001 whose extended values do not match sets alertsData but the loop
                // goes on; a later entry with Value 0x0004 that matches overwrites it and stops
                // the loop, so 0x0004 is reported.
                foreach(var alertDetails in _alertsSpecificationData.AlertDetails)
                {
                    if((alertData & alertDetails.Value) > 0)
                    {
                        if(DecodeExtendedData(alertDetails.ExtendedValue1, extendedData1) &&
                            DecodeExtendedData(alertDetails.ExtendedValue2, extendedData2))
                        {
                            currentAlertFound = true;
                        }
                        // The entry's Value is reported, not the raw word, so alert 0x0005 matched
                        // by an entry with Value 0x0004 reports 0x0004 as its first value.
                        var alertDataValues = new ushort[] {alertDetails.Value, extendedData1, extendedData2};

                        alertsData = new AlertsData(
                            AlertType.WarningAlert,
                            DateTime.Now,
                            alertDetails.Title,
                            alertDetails.Meaning,
                            alertDetails.Action,
                            alertDataValues);

                        if(currentAlertFound)
                        {
                            break;
                        }
                    }
                }
            }
            return alertsData;
        }

        /// <summary>
        /// Equality covers the case where both values are zero, because a bitwise AND alone cannot
        /// match that case.
        /// </summary>
        public bool DecodeExtendedData(ushort extendedData, ushort referenceValue)
        {
            var foundAlert = false;

            // The first argument is the specification value and the second is the register
            // reading. For example, spec 0x0003 with reading 0x0002 gives 0x0002 and matches; spec
            // 0 with reading 0x0002 is neither equal nor sharing a bit, so it fails.
            if(referenceValue == extendedData ||
                (referenceValue & extendedData) > 0)
            {
                foundAlert = true;
            }

            return foundAlert;
        }

        public WarningAlertsGateway(
            IModbusFrameworkController driverAccessor,
            IAppSettingsConfig settingsConfigReader,
            IDeviceConnectionBroker connectionBroker,
            bool init = true)
        {
            _settingsConfigReader = settingsConfigReader;
            _driverAccessor = driverAccessor;
            _connectionBroker = connectionBroker;
            // With init false only device tracking is set up; the specification is loaded and the
            // consumer registered on the first ReadData.
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceHandler);
            if(init)
            {
                Init();
            }
        }

        public void DeviceHandler(DeviceData deviceData)
        {
            // A null device stops ReadData from reading and makes DataAvailable drop replies.
            _activeDevice = deviceData;
        }

        public void Init()
        {
            // The warning specification supplies the three registers and the alert entries used by
            // DecodeFaultData.
            _alertsSpecificationData = _settingsConfigReader.GetWarningAlertsSpecification();
            _driverAccessor.RegisterDataConsumer(this);
        }

        public void NoResponse(ulong transactionId)
        {
        }

        public void ErrorResponse(uint deviceId, ulong transactionId, uint errorCode = 0)
        {
        }

        private ITransaction _transaction;
        private ulong TransactionId;
        private DeviceData _activeDevice;
        private IDeviceConnectionBroker _connectionBroker;
        private IAppSettingsConfig _settingsConfigReader;
        private IModbusFrameworkController _driverAccessor;
        private Action<AlertsData> _dataAvailableHandler;
        private AlertsSpecificationData _alertsSpecificationData;
    }
}
