using System;
using DeviceDataModel;
using CalriZa;
using SolmeTor.Resources;
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.ResponseHandler;
using ModbusFramework.Transactions;
using SystemLogger;

namespace SolmeTor.Pump
{
    public class PumpCommandProcessor : IPumpCommandProcessor
    {
        /// <summary>
        /// Holding register used both to read a command's status and to write the command itself.
        /// </summary>
        private const ushort CommandRegister = 80;

        private ModbusTransaction _modbusTransaction;
        private byte _slaveAddress;
        private IModbusFrameworkController _modbusController;
        private ISystemLogWrapper _logger;

        public PumpCommandProcessor(IPumpMonitor pumpMonitor, IModbusFrameworkController modbusController, ISystemLogWrapper logger)
        {
            PumpMonitor = pumpMonitor;
            _modbusController = modbusController;
            _logger = logger;
        }

        public IPumpMonitor PumpMonitor { get; set; }

        private IModbusResponseHandler ModbusResponse => _modbusTransaction.ResponseHandler;

        private ulong TransactionId { get; set; }

        /// <summary>
        /// Performs required start up activities to ensure the pump command processor is ready to perform pump commands
        /// </summary>
        public void Start(byte address) { _slaveAddress = address; InitMonitorTransaction(); }
        
        /// <summary>
        /// Method to make a request to the pump to perform a system command
        /// </summary>
        public void SystemCommand(ushort command)
        {
            // Commands are dropped without notice when no device is active.
            if (ActiveDevice != null)
            {
                if (_modbusTransaction == null)
                    InitMonitorTransaction();
                RequestCommandStatus();
                // The register is written with zero before the command, so the pump always sees a
                // change even when the same command is repeated.
                WriteHoldingRegisters(CommandRegister, new ushort[] { 0 });
                WriteHoldingRegisters(CommandRegister, new[] { command });
            }
        }

        /// <summary>
        /// Init the monitoring transaction. This Has the highest priority to ensure monitoring
        /// always takes place regardless of the other transactions queued
        /// </summary>
        private void InitMonitorTransaction()
        {
            if (ActiveDevice != null)
                _modbusTransaction = (ModbusTransaction)_modbusController.StartTransaction(ActiveDevice.DeviceId, ActiveDevice.Channel, TransactionPriority.High, null, null);
        }

        /// <summary>
        /// Generic method tor read holding registers
        /// </summary>
        private bool ReadHoldingRegister(ushort address, ushort length = 1)
        {
            try
            {
                // Reads depend on the transaction from InitMonitorTransaction, made by Start or,
                // if Start has not run yet, by SystemCommand.
                _modbusController.ReadData(ActiveDevice.DeviceAddress, ActiveDevice.Channel, _modbusTransaction.TransactionId, address, length);

                return true;
            }
            catch (OperationCanceledException)
            {
                _logger.Debug(ResourceStrings.ReadHoldingRegisterCancelled);
            }

            return false;
        }

        /// <summary>
        /// Method to request the status of a command
        /// </summary>
        private void RequestCommandStatus()
        {
            ReadHoldingRegister(CommandRegister);
        }

        /// <summary>
        /// Generic method for writing values to the pump registers
        /// </summary>
        private bool WriteHoldingRegisters(ushort address, ushort[] values)
        {
            try
            {
                // Writes go through the high priority path and do not use the transaction id.
                _modbusController.WriteHighPriorityData(ActiveDevice.DeviceId, ActiveDevice.DeviceAddress, ActiveDevice.Channel, address, values);

                return true;
            }
            catch (OperationCanceledException)
            {
                _logger.Debug(ResourceStrings.WriteHoldingRegistersCancelled);
            }

            return false;
        }

        public DeviceData ActiveDevice { get; set; }
    }
}
