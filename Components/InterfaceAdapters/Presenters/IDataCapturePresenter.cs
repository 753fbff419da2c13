namespace InterfaceAdapters.Presenters
{
    using DeviceDataModel;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Holds the parameters chosen for data capture.
    /// </summary>
    public interface IDataCapturePresenter
    {
        /// <summary>
        /// All display parameters that are being captured.
        /// </summary>
        ObservableCollection<IDataCaptureSelectedParameter> DisplayParameters { get; set; }

        /// <summary>
        /// Disables chart option on the specified display item boolean or
        /// Non-numeric or text based display item.
        /// </summary>
        void DisableChartOptionForNonApplicableItems();
    }
}
