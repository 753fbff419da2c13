/*
 * Data capture contract: pause the chart display, disable inapplicable chart options.
 */
namespace nST2.viewmodels
{
    public interface IDataCaptureControlViewModel
    {
        void PauseChartDisplay();
        void DisableChartOptionForNonApplicableItems();
    }
}
