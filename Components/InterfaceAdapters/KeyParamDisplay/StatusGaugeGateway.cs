/*
 * Reads the Modbus registers behind status gauge limit parameters and passes each reply on, scaled
 * when the parameter's profile names a scale type. ReadGaugeParamData stores the device, channel
 * and callback in fields. It opens one high-priority transaction with ProcessReceivedData as the
 * reply handler and queues a read for each non-empty limit parameter name. Replies go through
 * ProcessReceivedData, which also records the value in the parameter data cache. Because the
 * target and callback live in fields, each call replaces those of the previous one for any replies
 * still outstanding.
 */
namespace InterfaceAdapters.KeyParamDisplay
{
    using CoreComponents.BoundaryInterfaces;
    using DeviceDataModel.Profile;
    using CalriZa;
    using ModbusDeviceInterfaces;
    using PumpDataInterfaces;
    using SystemLogger;
    using System;
    using System.Collections.Generic;
    using ConfigurationSettingsInterfaces;


    public class StatusGaugeGateway : IStatusGaugeGateway
    {
        public StatusGaugeGateway(IModbusFrameworkController modbusController, IAppSettingsConfig settingsConfig, IFullScaleValuesReader fullScaleValuesReader, 
            IParameterDataCache paramDataCache, ISystemLogWrapper logger)
        {
            _modbusController = modbusController;
            _settingsConfig = settingsConfig;
            _fullScaleValuesReader = fullScaleValuesReader;
            _paramDataCache = paramDataCache;
            _logger = logger;
        }


        public void ReadGaugeParamData(Action<IPumpDataParameter> dataAvailableHandler, uint devID, ushort deviceAddress, string channel, 
            ICollection<StatusGaugeParamLimitValues> paramCollection)
        {
            // With a null collection nothing is started, and fields from an earlier call are left
            // as they were.
            if (paramCollection != null)
            {
                _deviceID = devID;
                _deviceAddress = deviceAddress;
                _channelName = channel;
                _dataAvailableHandler = dataAvailableHandler;

                // One transaction covers every read in this call, and its id is passed to each
                // ReadData.
                _transaction = _modbusController.StartTransaction(_deviceID, _channelName, TransactionPriority.HighTransaction, ProcessReceivedData, null);
                TransactionId = _transaction.TransactionId;

                foreach (var gauge in paramCollection)
                {
                    // The try is per gauge. A failure skips the remaining limits of that gauge,
                    // and the loop moves on to the next gauge.
                    try
                    {
                        if (gauge.LimitParamNames != null)
                        {
                            foreach (var limit in gauge.LimitParamNames)
                            {
                                if (!string.IsNullOrEmpty(limit.Value))
                                {
                                    ReadDeviceParameterData(limit.Value);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Warn($"Problem reading status gauge param data: {ex}");
                    }
                }
            }
            else
            {
                _logger.Debug($"Could not read status gauge param data - param collection is null");
            }
        }


        /// <summary>
        /// A name with no profile is skipped without logging. Exceptions are logged and rethrown to
        /// the per-gauge catch in ReadGaugeParamData.
        /// </summary>
        private void ReadDeviceParameterData(string parameterName)
        {
            try
            {
                var param = _settingsConfig.GetDeviceParameter(parameterName);

                if (param != null)
                {
                    // Register and Length are narrowed to ushort for the Modbus read.
                    _modbusController.ReadData(_deviceAddress, _channelName, TransactionId, (ushort)param.Register, (ushort)param.Length);
                }
            }
            catch (Exception ex)
            {
               _logger.Warn($"Problem reading status gauge device parameter data: {ex}");
                throw;
            }
        }
        private void ProcessReceivedData(IPumpDataParameter rxData)
        {
            try
            {
                // The profile is looked up by the reply's raw address. A null profile makes the
                // next line throw, which the catch below logs and rethrows.
                DeviceParameterProfile profile = _settingsConfig.GetDeviceParameter(rxData.RawAddress);

                PumpDataParameter dataParam = new PumpDataParameter(_deviceID, profile.Identifier, rxData.RawAddress, rxData.RawData);

                // Only the first raw word is used, even if the profile reads more than one
                // register.
                var normalisedData = rxData.RawData[0];

                double gaugeValue;

                if (string.IsNullOrEmpty(profile.ScaleType))
                {
                    gaugeValue = normalisedData;
                }
                else
                {
                    // The scaled value is written back truncated. For example, 12.7 is stored in
                    // RawData[0] as 12, while Value keeps "12.7". Value is set only on this scaled
                    // path.
                    gaugeValue = _fullScaleValuesReader.ScaleData(normalisedData, profile.ScaleType);
                    dataParam.RawData[0] = (ushort)gaugeValue;
                    dataParam.Value = $"{gaugeValue}";
                }

                // The cache receives the unrounded value, or the raw word when there is no scale
                // type.
                _paramDataCache.AddParameter(profile.Identifier, gaugeValue);
                _dataAvailableHandler?.Invoke(dataParam);
            }
            catch (Exception ex)
            {
                _logger.Warn($"Problem processing received status gauge data: {ex}");
                // Rethrown to whichever code invoked this reply handler.
                throw;
            }
        }

        private IModbusFrameworkController _modbusController;
        private UInt32 _deviceID;
        private UInt16 _deviceAddress;
        private String _channelName;
        private ITransaction _transaction;
        private UInt64 TransactionId;
        private IAppSettingsConfig _settingsConfig;
        private IFullScaleValuesReader _fullScaleValuesReader;
        private Action<IPumpDataParameter> _dataAvailableHandler;
        private IParameterDataCache _paramDataCache;
        private ISystemLogWrapper _logger;
    }
}
