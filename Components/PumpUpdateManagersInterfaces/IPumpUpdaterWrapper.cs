using PumpUpdaterInterfaces;

namespace PumpUpdateManagersInterfaces
{
    /// <summary>
    /// Programs firmware or a parameter set into the device at slaveAddress on the current device
    /// and channel, and reports through the update events.
    /// </summary>
    public interface IPumpUpdaterWrapper
    {
        event UpdateComplete OnUpdateComplete;
        event UpdateProgress OnUpdateProgress;
        event UpdateError OnUpdateError;
        event UpdateBegin OnUpdateBegin;

        void UpdateClientInterfaceFirmware(byte slaveAddress, byte[] binFile, byte[] dataFile);
        void UpdateDriveFirmware(byte slaveAddress, byte[] binFile, byte[] dataFile);
        void UpdateParameterSet(byte slaveAddress, byte[] data);
        void DeviceChanged(uint deviceId, string serialChannel);
        void Abort();
    }
}
