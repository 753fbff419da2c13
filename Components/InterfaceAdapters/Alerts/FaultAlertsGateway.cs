/*
 * Reads one fault alert from the active pump device as a chain of three single-register Modbus
 * reads and decodes it against a configured alert specification. The connection broker pushes the
 * active device into _activeDevice. ReadData reloads the specification, opens a transaction whose
 * replies arrive at GotHoldingRegisters, and requests the basic register. DataAvailable stores
 * each reply under the current stage and moves from BASIC_ALERT_DATA to EXTENDED_DATA1 to
 * EXTENDED_DATA2, issuing the next read each time. After the third reply, ProcessReceivedAlertData
 * decodes the words and passes any non-null result to the caller's callback. The stage, the lookup
 * and the callback are guarded by lock(this).
 */
using System;
using System.Collections.Generic;
using ConfigurationSettingsInterfaces;
using ConnectionManagerInterfaces;
using CoreComponents.BoundaryInterfaces;
using DeviceDataModel;
using DeviceDataModel.Alerts;
using ModbusDeviceInterfaces;
using PumpDataInterfaces;

namespace InterfaceAdapters.Alerts
{
    public class FaultAlertsGateway : IFaultAlertsDisplayGateway, IPumpDataConsumer
    {
        /// <summary>
        /// Holds the latest reply for each stage. Entries are overwritten on every cycle, so
        /// decoding sees whatever each stage last received.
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
        /// Starts at IDLE. DataAvailable has no case for IDLE, so a reply that arrives while idle
        /// is stored under IDLE and otherwise ignored.
        /// </summary>
        private ProcessingStage _currentProcessingStage;

        public FaultAlertsGateway(
            IModbusFrameworkController driverAccessor,
            IAppSettingsConfig settingsConfigReader,
            IDeviceConnectionBroker connectionBroker,
            bool init = true)
        {
            _settingsConfig = settingsConfigReader;
            _driverAccessor = driverAccessor;
            _connectionBroker = connectionBroker;
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceHandler);
            // Passing false defers loading the specification and registering as a data consumer;
            // ReadData calls Init in any case.
            if(init)
            {
                Init();
            }
        }

        public void Init()
        {
            _alertsSpecificationData = _settingsConfig.GetFaultAlertsSpecification();
            _driverAccessor.RegisterDataConsumer(this);
        }

        public void DeviceHandler(DeviceData deviceData)
        {
            _activeDevice = deviceData;
        }

        /// <summary>
        /// Reloads the specification on every read, so configuration changes take effect on the
        /// next poll. A fresh transaction is started each time. Each read starts again at the basic
        /// stage.
        /// </summary>
        public void ReadData(Action<AlertsData> dataAvailableHandler)
        {
            lock(this)
            {
                // With no active device, the callback is not stored and no read starts.
                if(_activeDevice != null)
                {
                    Init();
                    // Resetting the stage here makes any earlier chain that did not finish start
                    // again from the basic register.
                    _currentProcessingStage = ProcessingStage.BASIC_ALERT_DATA;

                    _dataAvailableHandler = dataAvailableHandler;

                    _transaction = _driverAccessor
                        .StartTransaction(
                            _activeDevice.DeviceId,
                            _activeDevice.Channel,
                            TransactionPriority.Normal,
                            GotHoldingRegisters);

                    // ReadHoldingRegisters reads TransactionId, so it must be assigned before the
                    // first read.
                    TransactionId = _transaction.TransactionId;

                    ReadHoldingRegisters(
                        Convert.ToUInt16(_alertsSpecificationData.Register),
                        Convert.ToUInt16(1));
                }
            }
        }

        private void ReadHoldingRegisters(ushort register, ushort length)
        {
            // Any exception from the driver is discarded, so a failed read leaves the stage
            // unchanged until the next ReadData resets it.
            try
            {
                if(_activeDevice != null)
                {
                    _driverAccessor.ReadData(
                        _activeDevice.DeviceAddress,
                        _activeDevice.Channel,
                        TransactionId,
                        register,
                        length);
                }
            }
            catch
            {
            }
        }

        private void GotHoldingRegisters(IPumpDataParameter rxData)
        {
            if(_activeDevice != null)
            {
                DataAvailable(rxData);
            }
        }

        public void DataAvailable(IPumpDataParameter parameter)
        {
            lock(this)
            {
                if(_activeDevice != null)
                {
                    // The reply is stored before the switch, so the EXTENDED_DATA2 value is
                    // already in the lookup when decoding runs.
                    _alertDataLookup[_currentProcessingStage] = parameter;
                    switch(_currentProcessingStage)
                    {
                        case ProcessingStage.BASIC_ALERT_DATA:
                        {
                            _currentProcessingStage = ProcessingStage.EXTENDED_DATA1;
                            ReadHoldingRegisters(
                                Convert.ToUInt16(_alertsSpecificationData.ExtendedRegister1),
                                Convert.ToUInt16(1));

                            break;
                        }
                        case ProcessingStage.EXTENDED_DATA1:
                        {
                            _currentProcessingStage = ProcessingStage.EXTENDED_DATA2;
                            ReadHoldingRegisters(
                                Convert.ToUInt16(_alertsSpecificationData.ExtendedRegister2),
                                Convert.ToUInt16(1));

                            break;
                        }
                        case ProcessingStage.EXTENDED_DATA2:
                        {
                            // This runs inside DataAvailable's lock; the nested lock(this)
                            // re-enters on the same thread, and the callback also runs while the
                            // lock is held.
                            ProcessReceivedAlertData();
                            _currentProcessingStage = ProcessingStage.IDLE;
                            break;
                        }
                    }
                }
            }
        }

        public void ProcessReceivedAlertData()
        {
            if(_activeDevice != null)
            {
                AlertsData data = null;
                lock(this)
                {
                    // All three stages must already be in the lookup, because the dictionary
                    // indexer throws for a missing key. Each read asks for one register, so only
                    // RawData[0] is used.
                    var alertData = _alertDataLookup[ProcessingStage.BASIC_ALERT_DATA].RawData[0];
                    var extendedData1 = _alertDataLookup[ProcessingStage.EXTENDED_DATA1].RawData[0];
                    var extendedData2 = _alertDataLookup[ProcessingStage.EXTENDED_DATA2].RawData[0];

                    data = DecodeFaultData(alertData, extendedData1, extendedData2);

                }

                if(data != null)
                {
                    _dataAvailableHandler?.Invoke(data);
                }
            }
        }

        /// <summary>
        /// Returns null when alertData is 0. Otherwise it scans the specification entries in order.
        /// Each entry whose Value shares a bit with alertData creates a new result that replaces
        /// the last one, and the scan stops at the first such entry whose two extended values also
        /// match. For example, with alertData 0x0006, an entry 0x0002 whose extended values do not
        /// match, and then an entry 0x0004 whose values do match, the 0x0004 entry is returned.
        /// </summary>
        public AlertsData DecodeFaultData(ushort alertData, ushort extendedData1, ushort extendedData2)
        {
            AlertsData alertsData = null;
            if(alertData != 0)
            {
                var currentAlertFound = false;
                foreach(var alertDetails in _alertsSpecificationData.AlertDetails)
                {
                    if((alertData & alertDetails.Value) > 0)
                    {
                        if(DecodeExtendedData(alertDetails.ExtendedValue1, extendedData1) &&
                            DecodeExtendedData(alertDetails.ExtendedValue2, extendedData2))
                        {
                            currentAlertFound = true;
                        }
                        // The stored values are the entry's mask, not the raw alert word, followed
                        // by the two raw extended words from the device.
                        var alertDataValues = new ushort[] {alertDetails.Value, extendedData1, extendedData2};

                        alertsData = new AlertsData(
                            AlertType.FaultAlert,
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
        /// As called from DecodeFaultData, extendedData is the specification value and
        /// referenceValue is the device word. They match when they are equal or share at least one
        /// bit: 0 matches 0, and 0x0003 matches 0x0002. A specification value of 0 never matches a
        /// nonzero device word.
        /// </summary>
        public bool DecodeExtendedData(ushort extendedData, ushort referenceValue)
        {
            var foundAlert = false;
            if(referenceValue == extendedData ||
                (referenceValue & extendedData) > 0)
            {
                foundAlert = true;
            }
            return foundAlert;
        }

        /// <summary>
        /// Returning to IDLE means later replies are stored but no further reads start until
        /// ReadData runs again.
        /// </summary>
        public void Reset()
        {
            lock(this)
            {
                _currentProcessingStage = ProcessingStage.IDLE;
            }
        }

        /// <summary>
        /// Missing and error replies are ignored, so the chain stays at its current stage until the
        /// next ReadData.
        /// </summary>
        public void NoResponse(ulong transactionId)
        {
        }

        public void ErrorResponse(uint deviceId, ulong transactionId, uint errorCode = 0)
        {
        }

        private IModbusFrameworkController _driverAccessor;
        private IAppSettingsConfig _settingsConfig;
        private AlertsSpecificationData _alertsSpecificationData;
        private Action<AlertsData> _dataAvailableHandler;
        private ITransaction _transaction;
        private ulong TransactionId;
        private DeviceData _activeDevice;
        private IDeviceConnectionBroker _connectionBroker;
    }
}
