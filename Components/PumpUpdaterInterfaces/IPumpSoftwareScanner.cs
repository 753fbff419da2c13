/*
 * Declares a pump scanner: Open binds a driver at an address that defaults to 1, Identify passes
 * results to a callback, and OnError reports failures as an ErrorReason.
 */
using ModbusDeviceInterfaces;
using ZalneVan; 

namespace PumpUpdaterInterfaces
{
    public delegate void PumpIdentified(IPumpIdentity pump); 

    public interface IPumpSoftwareScanner
    {
        event UpdateError OnError;
        void Open(IModbusDriverWrapper driver, byte address = 1); 
        void Identify(PumpIdentified callback);
        void Close(); 
    }
}
