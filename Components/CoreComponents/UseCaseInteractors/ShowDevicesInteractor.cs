/*
 * Runs device searches through a device detector and activates a chosen device through a
 * connection broker. A volatile flag records whether a detection is under way, so a new search
 * first cancels the running one. Completion callbacks are queued to the thread pool rather than
 * run inline. A successful activation is passed on to the active-device notifier.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ConnectionManagerInterfaces;
using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
	public class ShowDevicesInteractor : IShowDevicesInteractor
	{
		ActiveDeviceChangedNotifier _activeDeviceChangedNotifier;

		volatile bool _doingDeviceScan = false;

		IDeviceConnectionBroker _connectionBroker;
		IDeviceDetector _deviceScanner;

		public ShowDevicesInteractor(   IDeviceConnectionBroker     deviceManager,
										IDeviceDetector             deviceScanner,
										ActiveDeviceChangedNotifier activeDeviceChangedNotifier)
		{
			_connectionBroker = deviceManager;
			_deviceScanner = deviceScanner;
			_activeDeviceChangedNotifier = activeDeviceChangedNotifier;
		}


		public ShowDevicesInteractor()
		{
		}


		/// <summary>
		/// When a scan is running it is cancelled first, and that cancel already queues
		/// searchCompleteHandler once. The new search queues it again when it ends, so the handler
		/// can run twice.
		/// </summary>
		public async Task StartSearch(Action searchCompleteHandler, Action<IEnumerable<DeviceData>> devicesAvailableHandler)
		{
			if (_doingDeviceScan)
			{
				StopDeviceSearch(searchCompleteHandler);
			}
			await StartDeviceSearch(devicesAvailableHandler, searchCompleteHandler).ConfigureAwait(false);
		}


		public void StopSearch(Action searchCompleteHandler)
		{
			StopDeviceSearch(searchCompleteHandler);
		}


		public async Task ActivateDevice(uint deviceId)
		{
			await SelectActiveDevice(deviceId);
		}


		private async Task StartDeviceSearch(Action<IEnumerable<DeviceData>> availableDevicesHandler, Action searchCompleteHandler)
		{
			_doingDeviceScan = true;
			IEnumerable<DeviceData> availableDevices;
			try
			{
				// The flag is cleared in finally, so a failed or cancelled detection still lets
				// the next StartSearch begin without stopping anything.
				availableDevices = await _deviceScanner.DetectAvailableDevices(availableDevicesHandler).ConfigureAwait(false);
			}
			finally
			{
				_doingDeviceScan = false;
			}
			
			if (availableDevices == null)
			{
				ThreadPool.QueueUserWorkItem(availableDevicesHandler, availableDevices, false);
			}
			if(searchCompleteHandler != null)
			{
				// The handler is queued to a thread-pool thread, so callers must marshal to
				// the UI themselves.
				ThreadPool.QueueUserWorkItem(_ => searchCompleteHandler());
			}
		}


		private void StopDeviceSearch(Action searchCompleteHandler)
		{
			_deviceScanner.CancelDeviceDetection();

			if (searchCompleteHandler != null)
			{
				ThreadPool.QueueUserWorkItem(_ => searchCompleteHandler());
			}
		}


		private async Task SelectActiveDevice(uint deviceId)
		{
			var activeDevice = await _connectionBroker.ActivateDevice(deviceId);

			// Handlers hear only of a device the broker actually returned, and only when a
			// notifier was supplied.
			if (activeDevice != null && _activeDeviceChangedNotifier != null)
			{
				_activeDeviceChangedNotifier.NotifyActiveDeviceChangedHandlers(activeDevice);
			}
		}


		public void DisconnectActiveDevice()
		{
			_connectionBroker.DeactivateActiveDevice();
		}

	}
}
