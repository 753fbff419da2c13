/*
 * Reads the drive's full-scale registers over Modbus when the active device changes, and keeps the
 * decoded result in FullScaleValues for scaling and conversion. Init must run first: it sets the
 * register range and subscribes HandleActiveDeviceChanged. That handler opens a transaction for
 * the new device and issues the read. The reply comes back through HandleDataReceivedFromPump, and
 * only a block that starts at the configured address replaces FullScaleValues. Until then
 * FullScaleValues is null, or still holds the previous device's values.
 */
using System;

using CalriZa;

using ModbusDeviceInterfaces;

using ConnectionManagerInterfaces;

using DeviceDataModel;

using PumpDataInterfaces;

using SystemLogger;


namespace SolmeTor
{
    public class FullScaleValuesReader : IFullScaleValuesReader
    {
        private readonly IModbusFrameworkController _commsController;    // Communications manager
        private readonly IDeviceConnectionBroker _connectionBroker;
        private readonly ISystemLogWrapper _logger;                      // System event logger

        private DeviceDataModel.DeviceData _currentDevice;
        private ITransaction _modbusTransaction = null;

        private ushort _registerStartAddress;
        private ushort _registersToReadCount;

        /// <summary>
        /// The defaults read 5 registers from 64, which covers 64 to 68, the range FullScaleValues
        /// indexes. With no connection broker nothing subscribes, so reads happen only through
        /// direct calls.
        /// </summary>
        public void Init(ushort baseFullScaleValuesRegisterAddress = DriveRegs.FrequencyFsv, ushort registersToReadCount = 5)
        {
            _registerStartAddress = baseFullScaleValuesRegisterAddress;
            _registersToReadCount = registersToReadCount;

            if (_connectionBroker != null)
            {
                _connectionBroker.RegisterForActiveDeviceNotification(HandleActiveDeviceChanged);
            }
        }

        /// <summary>
        /// Only sends the request; the values arrive through the transaction's callback. Without a
        /// device and a transaction it just logs, and any exception is logged, not rethrown.
        /// </summary>
        public void ReadFullScaleValues()
        {
            try
            {
                if (_currentDevice != null && _modbusTransaction != null)
                {
                    _commsController.ReadData(_currentDevice.DeviceAddress, _currentDevice.Channel, _modbusTransaction.TransactionId,
                        _registerStartAddress, _registersToReadCount);
                }
                else
                {
                    _logger.Debug("Did not read full scale values - device comms not initialised");
                }
            }
            catch (Exception ex)
            {
                _logger.Debug($"Problem reading full scale value register {_registerStartAddress}: {ex.Message}");
            }
        }

        /// <summary>
        /// Scales a raw word by the full-scale value named by scaleType; for example, 16384 with
        /// "Vfsv" = 400 gives 200. This throws while FullScaleValues is still null.
        /// </summary>
        public double ScaleData(int dataToScale, string scaleType)
        {
            return dataToScale.Scale(FullScaleValues.Value(scaleType));
        }

        /// <summary>
        /// Publicly settable, so a caller can set values directly instead of reading them from a
        /// device.
        /// </summary>
        public IFullScaleValues FullScaleValues { get; set; }

        public FullScaleValuesReader(IModbusFrameworkController commsController,
            IDeviceConnectionBroker connectionBroker,
            ISystemLogWrapper logger)
        {
            _commsController = commsController;
            _connectionBroker = connectionBroker;
            _logger = logger;
        }

        /// <summary>
        /// A null device clears _currentDevice, which stops further reads, but keeps the old
        /// transaction and FullScaleValues.
        /// </summary>
        public void HandleActiveDeviceChanged(DeviceData deviceData)
        {
            _currentDevice = deviceData;
            if (_currentDevice != null)
            {
                _modbusTransaction = _commsController.StartTransaction(_currentDevice.DeviceId,
                    _currentDevice.Channel, TransactionPriority.Medium, HandleDataReceivedFromPump, CommsErrorReply);

                ReadFullScaleValues();
            }
        }

        private void HandleDataReceivedFromPump(IPumpDataParameter rxData)
        {
            ParseReceivedFullScaleValues(rxData.RawAddress, rxData.RawData);
        }

        private void ParseReceivedFullScaleValues(ushort address, ushort[] dataValues)
        {
            // Replies for other addresses on the same transaction are ignored, so only a block
            // starting at the configured address, which the constructor can index, is parsed.
            if (address == _registerStartAddress)
            {
                FullScaleValues = new FullScaleValues(dataValues, address);
            }
        }

        /// <summary>
        /// Only logs; FullScaleValues keeps its earlier contents, and no retry is made.
        /// </summary>
        private void CommsErrorReply()
        {
            _logger.Debug("Problem reported during attempt to read full scale values:");
        }
    }
}
