/*
 * Drives status gauge displays by registering presenters, loading gauge settings, starting update
 * monitoring, and hiding or clearing gauges on a given presenter.
 */
namespace InterfaceAdapters.KeyParamDisplay
{
    using InterfaceAdapters.Presenters;

    public interface IStatusGaugeAdapter
    {
        void AddPresenter(IStatusGaugeDisplay display);

        void StartUpdateMonitoring();

        void HideGauge(IStatusGaugeDisplay presenter);

        void ClearGauges(IStatusGaugeDisplay presenter);

        void LoadGaugeSettings();
    }
}
