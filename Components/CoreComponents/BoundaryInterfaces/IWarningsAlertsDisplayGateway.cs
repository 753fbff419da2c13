/*
 * Declares an alerts read that delivers AlertsData through a callback, and a reset.
 */
using System;


namespace CoreComponents.BoundaryInterfaces
{
    public interface IWarningsAlertsDisplayGateway
    {
        void ReadData(Action<AlertsData> dataAvailableHandler);

        void Reset();
    }



}
