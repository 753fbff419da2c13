/*
 * Interface for data capture: register control, capture and chart presenters, set up the parameter
 * filter, and start or stop capture.
 */
using CoreComponents.DomainEntities;
using InterfaceAdapters.Presenters;

namespace InterfaceAdapters
{
    public interface IDataCaptureAdapter
    {
        void RegisterControlPresenter(IDataCapturePresenter presenter);

        void RegisterCaptureDataPresenter(IDataParamChartPresenter presenter);

        void RegisterChartPresenter(IDataParamChartPresenter presenter);

        /// <summary>
        /// Both optional parameters default to off and null, so file logging must be requested
        /// explicitly.
        /// </summary>
        void StartDataCapture(bool chartingActive, bool logToFile = false, string destinationFile = null);

        void StopDataCapture();

        void SetupDataCapture(DataCaptureFilter selectedParams);

        /// <summary>
        /// Chart display has its own start, stop, pause and resume, separate from capture, plus a
        /// Reset.
        /// </summary>
        void StartChartDisplay();

        void StopChartDisplay();

        void PauseChartDisplay();

        void ResumeChartDisplay();

        void Reset();
    }
}
