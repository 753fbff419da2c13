/*
 * Callbacks that hand a consumer pump data, missing responses or device errors.
 */
namespace PumpDataInterfaces
{
    public interface IPumpDataConsumer
    {
        void DataAvailable(IPumpDataParameter parameter);
        void NoResponse(ulong transactionId);
        void ErrorResponse(uint deviceId, ulong transactionId, uint errorCode = 0);
    }
}
