/*
 * Modbus comms settings contract: save or restore defaults, read selected address, baud rate,
 * address bounds.
 */
namespace nST2.viewmodels
{
    public interface IModbusDetailsConfigurationViewModel
    {
        void RestoreCommsDefaults();
        void SaveCommsData();

        ushort SelectedDeviceAddress { get; }
        uint SelectedBaudRate { get; }
        ushort MinDeviceAddress { get; }
        ushort MaxDeviceAddress { get; }
    }
}
