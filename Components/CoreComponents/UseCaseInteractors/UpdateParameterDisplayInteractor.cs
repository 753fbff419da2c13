/*
 * Connects the pump monitor gateway and an optional display callback to active-device changes
 * reported by the connection broker. Each change goes to the gateway first and then to the
 * callback.
 */
using System;
using ConnectionManagerInterfaces;
using CoreComponents.BoundaryInterfaces;
using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
	public class UpdateParameterDisplayInteractor : IUpdateParameterDisplayInteractor
	{

		IDeviceConnectionBroker _deviceDetectorGateway;

		IPumpMonitorGateway _monitorGateway;
		Action<DeviceData> _activeDeviceNotificationHandler;


		public void StartParameterUpdateMonitoring(UpdateParamDisplayRequest request)
		{
			_monitorGateway.AddMonitorDataHandler(request.ParameterUpdateAvailableHandler);

			// A request without an active-device handler keeps the one stored by an earlier
			// request.
			if (request.ActiveDeviceHandler != null)
			{
				_activeDeviceNotificationHandler = request.ActiveDeviceHandler;
			}
		}


		public void ActiveDeviceChanged(DeviceData deviceData)
		{
			_monitorGateway.ActiveDeviceHandler(deviceData);

			if (_activeDeviceNotificationHandler != null)
			{
				_activeDeviceNotificationHandler(deviceData);
			}
		}


		public UpdateParameterDisplayInteractor(IDeviceConnectionBroker deviceDetectorGateway,
												IPumpMonitorGateway     monitorGateway)
		{
			// The monitor gateway is set before registering, since ActiveDeviceChanged calls it.
			_monitorGateway = monitorGateway;

			_deviceDetectorGateway = deviceDetectorGateway;
			this._deviceDetectorGateway.RegisterForActiveDeviceNotification(ActiveDeviceChanged);
		}

	}
}
