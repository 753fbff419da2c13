/*
 * Feeds a pump details status bar: reads details from device data, sets default values, builds
 * tool tip info, and updates comms status, including an error count.
 */
namespace InterfaceAdapters.ShowPumpDetails
{
    using DeviceDataModel;
    using InterfaceAdapters.Presenters;
    using System.Collections.ObjectModel;
    using System.Net.NetworkInformation;

    public interface IPumpDetailsStatusBarAdapter
    {
        void RegisterPresenter(IPumpDetailsStatusBarPresenter presenter);

        void SetDefaultStatusBarValues();

        void ReadPumpDetails(DeviceData deviceData);

        ObservableCollection<DisplayPumpInfo> DisplayFormattedToolTip();

        void CommErrorStatus(uint errorCount);

        void UpdateCommStatus();
    }
}
