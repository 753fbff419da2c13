/*
 * Declares live pump monitoring. Status and alarm state arrive through the two events or through
 * the handlers passed to StartUpdateMonitoring. The Add and Remove methods attach DataCaptureItem
 * listeners for parameters, monitor data and data capture.
 */
using System;
using System.Collections.Generic;
using CoreComponents.DomainEntities;
using DeviceDataModel;

namespace CoreComponents.BoundaryInterfaces
{
    public interface IPumpMonitorGateway
    {
        event Action<PumpStatusData> OnPumpStatusData;
        event Action<bool> OnAlarmSetState;
        void RequestParameters(IList<string> parameterList);
        void ActiveDeviceHandler(DeviceData device);
        void FilterMonitorData(DataCaptureFilter filter);
        /// <summary>
        /// Both handlers have the same types as OnPumpStatusData and OnAlarmSetState.
        /// </summary>
        void StartUpdateMonitoring(Action<PumpStatusData> statusHandler, Action<bool> alarmSetStateHandler);
        void StopUpdateMonitoring();

        void AddParameterHandler(Action<DataCaptureItem> handler);
        void AddMonitorDataHandler(Action<DataCaptureItem> handler);
        void AddDataCaptureHandler(Action<DataCaptureItem> handler);
        void RemoveMonitorDataHandler(Action<DataCaptureItem> handler);
        void PumpMonitorSubscribe();
    }
}
