/*
 * Declares reading alerts, which are delivered one at a time to a callback, and resetting them.
 */
using System;

namespace CoreComponents.BoundaryInterfaces
{
    public interface IFaultAlertsDisplayGateway
    {
        void ReadData(Action<AlertsData> dataAvailableHandler);

        void Reset();
    }
}
