/*
 * Carries the callbacks and parameter names for a parameter-display update request; both callbacks
 * may be null.
 */
using System;
using System.Collections.Generic;


using DeviceDataModel;


namespace CoreComponents.UseCaseInteractors
{
	public class UpdateParamDisplayRequest
	{
		public Action<DataCaptureItem> ParameterUpdateAvailableHandler { get; private set; }
		public Action<DeviceData> ActiveDeviceHandler { get; private set; }
		public IList<string> ParameterNames { get; set; }

		public UpdateParamDisplayRequest(Action<DataCaptureItem> paramUpdateAvailableHandler = null, Action<DeviceData> activeDeviceHandler = null, IEnumerable<string> parameterNames = null)
		{
			ParameterUpdateAvailableHandler = paramUpdateAvailableHandler;
			ActiveDeviceHandler = activeDeviceHandler;

			// The names are copied into a new list, so later changes to the caller's sequence do
			// not reach the request, and null gives an empty list.
			if (parameterNames == null)
			{
				ParameterNames = new List<string>();
			}
			else
			{
				ParameterNames = new List<string>(parameterNames);
			}
		}
	}
}
