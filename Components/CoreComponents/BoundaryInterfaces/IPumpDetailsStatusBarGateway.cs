/*
 * Declares a request for the comms error status, which is delivered as a uint to a callback.
 */
using System;

namespace CoreComponents.BoundaryInterfaces
{
    public interface IPumpDetailsStatusBarGateway
    {
        void UpdateCommsErrorStatus(Action<uint> statusAvailableHandler);
    }
}
