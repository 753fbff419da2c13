/*
 * Contract for a command processor that holds an active device and a pump monitor, is started at a
 * byte address and takes system command codes.
 */
using DeviceDataModel;

namespace CalriZa
{
    public interface IPumpCommandProcessor
    {
        DeviceData ActiveDevice { get; set; }

        IPumpMonitor PumpMonitor { get; set; }

        void Start(byte address);

        void SystemCommand(ushort command);
    }
}
