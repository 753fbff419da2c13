/*
 * Performs user configuration reads and writes on the device for the adapter. Reads load a named
 * operation sequence for the device, fill each operation's register with the matching user
 * parameter's address, and hand the sequence to the accessor. Each returned value is renamed from
 * its address back to its parameter name, given a watts text if it is a power parameter, and
 * passed to the handler from the most recent read. Writes convert power values to register data,
 * write each parameter to its metadata address and follow each write with a store command.
 */
using ConfigurationSettingsInterfaces;
using CoreComponents;
using CoreComponents.BoundaryInterfaces;
using InterfaceAdapters.DeviceInterfaces;
using PumpDataInterfaces;
using SystemLogger;
using InterfaceAdapters.Resources;

using Access;
using System;
using System.Collections.Generic;
using System.Linq;

using DeviceDataModel;
using System.Windows;
using Microsoft.Win32;

namespace InterfaceAdapters.UserConfiguration
{
    public class UserConfigurationGateway : IUserConfigurationGateway
    {
        public readonly ushort ConfigurationCommandRegister = 81;
        public readonly ushort StoreParamChangesCommand = 1;

        private IAppSettingsConfig _settingsConfigReader;
        private IUserConfigurationAccessor _userConfigAccessor;
        private ISystemLogWrapper _logger;
        /// <summary>
        /// Holds one handler only; a later read replaces the handler set by an earlier read.
        /// </summary>
        private Action<IPumpDataParameter> _dataAvailableHandler;

        public UserConfigurationGateway(IUserConfigurationAccessor userConfigAccessor, IAppSettingsConfig settingsConfigReader, ISystemLogWrapper logger)
        {
            _settingsConfigReader = settingsConfigReader;
            _userConfigAccessor = userConfigAccessor;
            _logger = logger;
        }

        public void ReadUserConfigData(Action<IPumpDataParameter> dataAvailableHandler, DeviceData activeDevice)
        {
            var sequence = _settingsConfigReader.GetSequenceForActiveDevice(activeDevice, "read_user_config");
            ReplaceRegistersWithAddresses(sequence);
            _userConfigAccessor.Sequence = sequence;

            _dataAvailableHandler = dataAvailableHandler;
            _userConfigAccessor.ReadUserConfig(DataAvailable, activeDevice);
        }

        /// <summary>
        /// Takes the same steps as ReadUserConfigData but uses the "read_defaults" sequence; values
        /// reach the handler through DataAvailable.
        /// </summary>
        public void ReadDefaults(Action<IPumpDataParameter> dataAvailableHandler, DeviceData activeDevice)
        {
            var sequence = _settingsConfigReader.GetSequenceForActiveDevice(activeDevice, "read_defaults");
            ReplaceRegistersWithAddresses(sequence);
            _userConfigAccessor.Sequence = sequence;

            _dataAvailableHandler = dataAvailableHandler;
            _userConfigAccessor.ReadUserConfig(DataAvailable, activeDevice);
        }

        private void ReplaceRegistersWithAddresses(Sequence sequence)
        {
            foreach (var operation in sequence.Operations)
            {
                var param = _settingsConfigReader.UserParameters.GetDataParameter(operation.Name);
                // An operation without a matching user parameter gets a null register.
                operation.Register = param != null ? param.address.ToString() : null;
            }
        }

        public void DataAvailable(IPumpDataParameter parameter)
        {
            // Throws if no user parameter has this address; that happens outside the try, so the
            // value is not forwarded.
            var param_name = _settingsConfigReader.UserParameters.parameters.First(x => x.address == parameter.RawAddress).name;
            var new_param = new PumpDataParameter(parameter.DeviceId, param_name, parameter.RawAddress, parameter.RawData);

            try
            {
                // A missing or failing metadata lookup only skips the watts conversion; the value
                // is still forwarded.
                ParameterMetaData param_meta_data = _settingsConfigReader.GetParameterMetaData(param_name);
                
                if (param_meta_data != null && param_meta_data.Conversion == ConversionType.Power)
                {
                    var power = _userConfigAccessor.ConvertRegisterDataToWatts(parameter.RawData[0]);
                    new_param.Value = $"{power}";
                }
            }
            catch
            {
                _logger.Debug("Failed to process parameter meta data in user config gateway processing");
            }

            _dataAvailableHandler?.Invoke(new_param);
            
        }

        public void WriteUserConfigData(IEnumerable<ParameterWriteData> dataCollection, DeviceData activeDevice)
        {
            foreach (var param in dataCollection)
            {
                var param_meta_data = _settingsConfigReader.GetParameterMetaData(param.paramName);
                
                var data = (param_meta_data != null && param_meta_data.Conversion == ConversionType.Power) ?
                new ushort[] {_userConfigAccessor.ConvertWattsToRawRegisterData(param.dataToWrite[0])} : (ushort[])param.dataToWrite.Clone();

                // The register address comes from the metadata, so a parameter without metadata is
                // skipped and the remaining parameters are still written.
                if (param_meta_data == null)
                {
                    _logger.Debug($"No parameter meta data for {param.paramName} in user config gateway write");
                    continue;
                }
                _userConfigAccessor.WriteHoldingRegister(param_meta_data.Address, data, activeDevice);
                // A store command follows every single parameter write, not just one after the
                // whole batch.
                _userConfigAccessor.WriteHoldingRegister(ConfigurationCommandRegister, new ushort[] { StoreParamChangesCommand }, activeDevice);
            }
        }
    }    
}
