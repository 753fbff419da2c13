/*
 * Runs a pump update: presenters for each page are registered, a device search runs, software and
 * parameter files and the update type are chosen, candidate options are requested and picked by
 * Guid, and the update is started, stepped or cancelled.
 */
namespace InterfaceAdapters.PumpUpdate
{
    using InterfaceAdapters.Presenters;
    using System;

    public enum PumpUpdateType
    {
        UpdateSoftwareAndParameters,

        UpdateParametersOnly
    }

    public interface IPumpUpdaterAdapter
    {
        void AddPumpUpdaterPresenter(IPumpUpdaterPresenter presenter);

        void AddPumpUpdateTypePresenter(
            ISelectPumpUpdateTypePresenter presenter);

        void AddConfigOptionsPresenter(
            IPumpUpdateConfigOptionsPresenter presenter);

        void AddPumpUpdateInProgressPresenter(
            IPumpUpdateInProgressPresenter presenter);

        bool AreSearchResultsUpToDate { get; }

        PumpUpdateType CurrentPumpUpdateType { get; }

        /// <summary>
        /// forceSearch defaults to false; AreSearchResultsUpToDate reports whether earlier search
        /// results are still current.
        /// </summary>
        void StartDeviceSearch(bool forceSearch = false);

        void SelectSoftwareFile(string fileName);

        void SelectParameterFile(string fileName);

        void SelectUpdateSoftwareAndParameters();

        void SelectUpdateParametersOnly();

        void StartUpdate();

        void RequestCandidateUpdateOptions();

        void SelectUpdateItem(Guid ID);

        void SelectNextUpdateInProgressStep();

        void Cancel();
    }
}
