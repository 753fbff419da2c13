using System.Collections.Concurrent;
using ModbusDeviceInterfaces;
using ModbusFramework;
using ModbusFramework.DriverData;
using ModbusFramework.Master;
using SystemLogger;

namespace Tests
{
    /// <summary>
    /// The comms chain as the program's container joins it: one data manager shared by the driver
    /// and its request processor.
    /// </summary>
    public static class ModbusStack
    {
        public static ModbusCommsDriver CreateDriver()
        {
            var logger = new SystemLogWrapper();
            var dataManager = new DriverDataManager(new DriverCommsDataDictionary(), new ModbusMasterFactory(logger));
            var messageSender = new ModbusMessageSender(logger, new ErrorCountLookUpCollection());
            return new ModbusCommsDriver(dataManager, new ModbusRequestProcessor(dataManager, logger, messageSender));
        }

        public static ModbusFrameworkController CreateController() => new ModbusFrameworkController(CreateDriver());

        /// <summary>
        /// Registers of the pump at slave address 1, read back through the comms chain in a
        /// transaction of their own; null when no reply comes.
        /// </summary>
        public static ushort[] ReadRegisters(ModbusFrameworkController controller, string port, ushort address, ushort count)
        {
            var received = new BlockingCollection<PumpDataInterfaces.IPumpDataParameter>();
            var transaction = controller.StartTransaction(9, port, TransactionPriority.Normal, received.Add);
            controller.ReadData(1, port, transaction.TransactionId, address, count);
            var values = received.TryTake(out var data, 5000) ? data.RawData : null;
            controller.EndTransaction(port, transaction.TransactionId);
            return values;
        }
    }
}
