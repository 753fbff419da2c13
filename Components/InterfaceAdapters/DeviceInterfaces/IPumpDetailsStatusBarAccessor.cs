/*
 * Interface for getting the comms error status, delivered through a uint callback.
 */
using System;

namespace InterfaceAdapters.DeviceInterfaces
{
    public interface IPumpDetailsStatusBarAccessor
    {
        void UpdateCommsErrorStatus(Action<uint> statusAvailableHandler);
    }
}
