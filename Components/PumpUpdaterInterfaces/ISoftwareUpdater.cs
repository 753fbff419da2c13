/*
 * Declares a disposable pump updater that opens a driver at an address and updates from a bin file
 * and an optional dat file.
 */
using System;
using ModbusDeviceInterfaces; 

namespace PumpUpdaterInterfaces
{
    public interface ISoftwareUpdater : IDisposable
    {
        void Open(IModbusDriverWrapper driver, byte address = 1);
        void Update(byte[] binFile, byte[] datFile = null);
        void Abort();
        byte Address { get; }
     
    }
}
