/*
 * Controls update navigation: enables previous, next and cancel, sets status text, and moves to
 * the options, in-progress or complete stage.
 */
namespace InterfaceAdapters.Presenters
{
    public interface IPumpUpdaterPresenter
    {
        bool IsPreviousStageEnabled { get; set; }

        bool IsNextStageEnabled { get; set; }

        bool IsCancelEnabled { get; set; }

        string StatusText { get; set; }

        void LoadPageForUpdateInProgress();

        void EnterSelectUpdateConfigurationOptionStage(
            bool requestOptions = false);

        void UpdateComplete();
    }
}
