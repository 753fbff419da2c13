/*
 * Starts and stops status monitoring, registers status presenters, and sets alarm state.
 */
namespace InterfaceAdapters.PumpStatus
{
    using InterfaceAdapters.Presenters;

    public interface IPumpStatusAdapter
    {
        void StartUpdateMonitoring();

        void StopUpdateMonitoring();

        void AddPresenter(IPumpStatusPresenter presenter);

        void AlarmSetState(bool active);
    }
}
