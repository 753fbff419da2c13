/*
 * Carries out one parameter read over Modbus. It starts a high-priority transaction for the active
 * device, sends a holding-register read for each parameter whose "0x" address matches a profile,
 * and passes each reply on as a PumpDataParameter to the handler the caller gave. The device,
 * handler and transaction id are fields that each call overwrites, so replies reach the latest
 * caller's handler and carry that call's device id.
 */
using ConfigurationSettingsInterfaces;
using CoreComponents.BoundaryInterfaces;
using DeviceDataModel;
using Profile = DeviceDataModel.Profile;
using ModbusDeviceInterfaces;
using PumpDataInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace InterfaceAdapters.ParameterDisplay
{
    public class ParameterViewGateway : IParameterViewGateway
    {
        private IModbusFrameworkController _modbusController;
        private DeviceData ActiveDevice;
        private ITransaction _transaction;
        public ulong TransactionId;
        private Action<IPumpDataParameter> _dataAvailableHandler;
        private IAppSettingsConfig _settingsConfigReader;


        public ParameterViewGateway(IModbusFrameworkController modbusController, IAppSettingsConfig settingsConfigReader)
        {
            _modbusController = modbusController;
            _settingsConfigReader = settingsConfigReader;
        }

        public void ReadParamData(Action<IPumpDataParameter> dataAvailableHandler, DeviceData activeDevice, ICollection<UserParameter> paramCollection)
        {
            ActiveDevice = activeDevice;
            _dataAvailableHandler = dataAvailableHandler;

            // GotHoldingRegisters is the transaction's reply callback; the returned id is kept so
            // every ReadData below joins this transaction.
            _transaction = _modbusController.StartTransaction(ActiveDevice.DeviceId, ActiveDevice.Channel, TransactionPriority.High, GotHoldingRegisters, null);
            TransactionId = _transaction.TransactionId;

            foreach (UserParameter op in paramCollection)
            {
                // The profile is found by matching its formatted register against the "0x"
                // address. If nothing matches, the parameter is skipped.
                Profile.DeviceParameterProfile ps = _settingsConfigReader.DeviceParameterConfig.DeviceParameters.FirstOrDefault(x => string.Format("0x{0:X4}", x.Register) == op.Address);
                if (ps == null)
                    continue;
                // Base 16 conversion accepts the "0x" prefix, so "0x0100" becomes register 256;
                // the register count comes from the profile's Length.
                ReadHoldingRegisters(Convert.ToUInt16(op.Address, 16), Convert.ToUInt16(ps.Length));
            }

        }

        private void ReadHoldingRegisters(ushort register, ushort length)
        {
            try
            {
                // The read targets DeviceAddress, while the transaction was opened with DeviceId.
                _modbusController.ReadData(ActiveDevice.DeviceAddress, ActiveDevice.Channel, TransactionId, register, length);
            }
            catch (Exception ex)
            {
             
            }
        }



        private void GotHoldingRegisters(IPumpDataParameter rxData)
        {
            PumpDataParameter param = null;
            try
            {
                // The lock lets only one reply at a time be wrapped and handed on; a handler
                // exception is caught here and goes no further.
                lock (this)
                {
                    // The reply is wrapped with the active device's id and the
                    // READ_HOLDING_REGISTERS label, keeping its raw address and data.
                    param = new PumpDataParameter(ActiveDevice.DeviceId, "READ_HOLDING_REGISTERS", rxData.RawAddress, rxData.RawData);
                    _dataAvailableHandler?.Invoke(param);
                }
            }
            catch (Exception ex)
            {
             
            }
        }
    }
}
