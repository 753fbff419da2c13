namespace InterfaceAdapters.Presenters
{
    using System.Collections.Generic;

    /// <summary>
    /// Charts captured parameter values, and keeps the charted set in step with the current
    /// selection.
    /// </summary>
    public interface IDataParamChartPresenter
    {
        /// <summary>
        /// Start data presentation.
        /// </summary>
        /// <param name="selectedParameters">All selected data
        /// capture parameters.</param>
        /// <param name="active">True to make chart the active
        /// window of the main window. False to just open.</param>
        void StartPresentationSession(
            ICollection<string> selectedParameters,
            bool active = false);

        /// <summary>
        /// Stop data presentation.
        /// </summary>
        void StopPresentationSession();

        /// <summary>
        /// Called when the selected parameters are updated. Note that when
        /// the window is first loaded, it still has the selected parameters
        /// that were provided to it when it was first opened. When the data
        /// capture window is re-opened though, the view model still has the
        /// previously selected parameters.
        /// </summary>
        /// <param name="selectedParameters">Parameters that have been
        /// selected.</param>
        void UpdateSelectedParameters(
            ICollection<string> selectedParameters = null);

        /// <summary>
        /// Reset the chart.
        /// </summary>
        void Reset();

        /// <summary>
        /// Notifies the display that a display item ID, name, type,
        /// or unique ID has been updated.
        /// </summary>
        /// <param name="item">Display item that has been updated.</param>
        void DisplayItemUpdateAvailable(DataCaptureDisplayItem item);
    }
}
