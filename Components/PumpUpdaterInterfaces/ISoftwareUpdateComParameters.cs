/*
 * Declares serial-setting handling for updates: Setup binds a driver, and the application settings
 * can be saved, replaced by bootloader settings at an address that defaults to 1, and restored.
 */
using ModbusDeviceInterfaces;

namespace PumpUpdaterInterfaces
{
    public interface ISoftwareUpdateComParameters
    {
        byte Address { get; set; } 
        void Setup(IModbusDriverWrapper driver);
        void SaveApplicationComParameters();
        void SwitchToBootloaderComParameters(byte address = 1);
        void RestoreApplicationComParameters(); 
    }
}
