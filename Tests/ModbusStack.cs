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
    }
}
