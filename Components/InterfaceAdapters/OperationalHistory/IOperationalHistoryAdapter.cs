/*
 * Operations on operational history: register displays, read history, save to or load from a file,
 * write values back, read extended history asynchronously from a file path, reset by type, cancel,
 * set up from device data, and close.
 */
namespace InterfaceAdapters.OperationalHistory
{
    using CoreComponents.UseCaseInteractors;
    using DeviceDataModel;
    using InterfaceAdapters.Presenters;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IOperationalHistoryAdapter
    {
        void AddPresenter(IOperationalHistoryDisplay presenter);

        void ReadHistory();

        /// <summary>
        /// Pump and drive data are passed as two separate sequences of display rows.
        /// </summary>
        void SaveHistory(IEnumerable<ParameterDisplayData> pumpHistory, IEnumerable<ParameterDisplayData> driveHistory);

        IDictionary<string, object> LoadHistoryFromFile();

        /// <summary>
        /// Model has already been populated with data so write.
        /// </summary>
        void WriteHistory(IEnumerable<ParameterDisplayData> parameterData);

        Task ReadExtendedHistory(string extendedHistoryFilePath);

        void Reset(ResetType type);

        void Cancel();

        void Setup(DeviceData deviceData);

        void Close();

        /// <summary>
        /// Returns an int length for the parameter named by paramName.
        /// </summary>
        int SetPumpIdParamLength(string paramName);

    }
}
