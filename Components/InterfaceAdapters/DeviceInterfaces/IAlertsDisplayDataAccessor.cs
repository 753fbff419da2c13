/*
 * Interface for reading alert display data from a given device and delivering each result through
 * a callback.
 */
using DeviceDataModel;
using System;
using CoreComponents.BoundaryInterfaces;

namespace InterfaceAdapters.DeviceInterfaces
{
    public interface IAlertsDisplayDataAccessor
    {
        void ReadAlertsDisplayData(Action<AlertsData> dataAvailableHandler, DeviceData activeDevice);
    }
}
