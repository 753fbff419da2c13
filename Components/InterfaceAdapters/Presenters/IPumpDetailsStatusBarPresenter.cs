/*
 * Status bar presenter for the pump: switches between OK, warning and error status, shows a
 * bootloader notification, resets to defaults, and holds pump details, cached pump info and
 * identifying strings.
 */
namespace InterfaceAdapters.Presenters
{
    using System.Collections.ObjectModel;

    public interface IPumpDetailsStatusBarPresenter
    {
        void SetWarningStatus();

        void SetErrorStatus();

        void SetOKStatus();

        bool CommStatusError { get; }

        ObservableCollection<DisplayPumpDetails> PumpDetails { get; set; }

        ObservableCollection<DisplayPumpInfo> DisplayPumpInfoCache { get; set; }

        void ShowRunningBootloaderNotification();

        void SetDefaultCommsStatusIndicator();
        
        void SetDefaultValues();

        string PumpName { get; set; }
        
        string PumpPlatform { get; set; }
        
        string PumpDrawingNumber { get; set; }

        string PumpSerialNumber { get; set; }
    }
}
