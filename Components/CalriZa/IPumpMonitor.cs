/*
 * Contract for a pump monitor: callers pick parameters to request or filter, set the active
 * device, start it at an address, and subscribe to status, alarm, full-scale, data-capture and
 * monitor-value events.
 */
using System.Collections.Generic;
using DeviceDataModel;

namespace CalriZa
{
    public interface IPumpMonitor
    {
        void RequestParameterSet(IList<string> parameterList);

        void FilterMonitorData(IList<string> paramsToMonitor);

        /// <summary>
        /// When no address is given, the monitor starts at address 1.
        /// </summary>
        void Start(byte pumpAddress = 1);

        event StatusReceived OnStatusReceived;

        event Alarm OnAlarm;

        event FullScaleValuesUpdate OnFullScaleValues;

        event System.EventHandler<DataCaptureValueGroupEventArgs> OnDataCapture;

        event System.EventHandler<MonitorValuesGroupEventArgs> OnMonitors;

        void NewActiveDevice(DeviceData deviceData);

    }
}
