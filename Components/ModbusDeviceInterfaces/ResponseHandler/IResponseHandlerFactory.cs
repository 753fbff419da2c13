/*
 * Hands out a response handler, optionally for a given transaction id; the id defaults to 0.
 */
namespace ModbusDeviceInterfaces.ResponseHandler
{
    public interface IResponseHandlerFactory
    {
        IModbusResponseHandler GetResponseHandler(ulong transactionId = 0);

    }
}
