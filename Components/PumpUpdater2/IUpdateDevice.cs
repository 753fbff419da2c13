/*
 * Lists the asynchronous device steps an update uses: mode and command changes, status and fault
 * reads, record writes, resets, and bootloader serial settings.
 */
using System.Threading.Tasks;

namespace PumpUpdater2
{
    public interface IUpdateDevice
    {
        Task SetServiceMode();
        Task SetCommandReset();
        Task SwitchToBootloaderComParameters();
        Task<DeviceStatus> ReadStatus();
        Task SetCommandNine();
        Task WriteFileRecord(int fileIndex, FileRecord record);
        Task SetCommandSix();
        Task ClearSystemCommandRegister();
        Task PumpGeneralReset();
        Task<bool> ReadHasLatchedFault();
        Task RestoreDefaultComParameters();
    }
}
