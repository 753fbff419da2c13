/*
 * Declares operational history reads, writes and resets driven by request messages, an
 * asynchronous extended history read that takes a file path and a HistoryParams list, identity
 * changes by title and value, and close.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
    public interface IOperationalHistoryInteractor
    {
        void ProcessReadRequest(OperationalHistoryRequestMessage request);
        void ProcessWriteRequest(OperationalHistoryRequestMessage request);
        void HandleReset(OperationalHistoryResetRequest request);
        Task ReadExtendedHistory(string extHistroyFilePath, List<HistoryParams> extHistoryCollection);
        void Close();
        void ChangeDeviceIdentity(string paramTitle, string paramValue);
    }
}
