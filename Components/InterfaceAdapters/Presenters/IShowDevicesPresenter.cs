/*
 * Lists found devices, handles selection and comms activity or error, and exposes scan state and a
 * MaterialDesign icon for the scan button.
 */
namespace InterfaceAdapters.Presenters
{
    using MaterialDesignThemes.Wpf;

    public interface IShowDevicesPresenter
    {
        void AddDevice(DeviceDisplayInfo device);

        void ClearDevices();

        void Select();

        void DeviceCommsActive();

        void DeviceCommsErrorOccurred();

        PackIconKind ScanButtonImage { get; set; }

        bool PerformingDeviceScan { get; set; }

        void DisplayToolTip();
    }
}
