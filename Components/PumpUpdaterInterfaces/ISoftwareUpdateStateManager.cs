/*
 * Declares the update state machine's entry points: Init binds a driver, StartUpdateProcess begins
 * the update, and the Process methods feed in replies, error replies and missing replies by
 * register address.
 */
using ModbusDeviceInterfaces; 

namespace PumpUpdaterInterfaces
{
    public interface ISoftwareUpdateStateManager
    {
        void Init(IModbusDriverWrapper driver, byte address = 1); 
        void Abort();
        void StartUpdateProcess();
        void ProcessResponseData(ushort registerAddress, ushort registerValue);
        void ProcessErrorResponse(ushort registerAddress);
        void ProcessNoReplyResponse(ushort registerAddress, ushort registerValue = 0);
    }
}
