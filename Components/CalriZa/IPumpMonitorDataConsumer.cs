/*
 * Receiver of monitor items, told separately when an item is loggable and when it is monitor data.
 */
using DeviceDataModel.Monitor;

namespace CalriZa
{
    public interface IPumpMonitorDataConsumer
    {
        void LoggableDataAvailable(PumpMonitorItem loggingItem);

        void MonitorDataAvailable(PumpMonitorItem loggingItem);
    }
}
