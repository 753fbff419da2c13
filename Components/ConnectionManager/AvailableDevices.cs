/*
 * Keeps a thread-safe set of available devices keyed by device id, together with a list of
 * callbacks to notify about that set. Probes add devices through AddDevice, the set is cleared
 * before each scan, and lookups return null for unknown ids. NotifyAvailableDevicesHandlers sends
 * every subscribed callback a snapshot of the whole set, queued on the thread pool, so callers
 * never wait for the handlers to run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ConnectionManager.Resources;
using ConnectionManagerInterfaces;
using DeviceDataModel;

namespace ConnectionManager
{
    public class AvailableDevices : IAvailableDevices
    {
        /// <summary>
        /// Keyed by DeviceData.DeviceId, so a second device with the same id cannot be added while
        /// the first is present.
        /// </summary>
        private ConcurrentDictionary<uint, DeviceData> _availableDevices;
        /// <summary>
        /// Holds each handler once; a handler stays subscribed for the life of this object.
        /// </summary>
        private SynchronizedCollection<Action<IEnumerable<DeviceData>>> _devicesAvailableHandlers;
        private readonly int AddAttempts = 3;

        public AvailableDevices()
        {
            _availableDevices = new ConcurrentDictionary<uint, DeviceData>();
            _devicesAvailableHandlers = new SynchronizedCollection<Action<IEnumerable<DeviceData>>>();
        }

        /// <summary>
        /// Returns null when the id is not in the set.
        /// </summary>
        public DeviceData FindAvailableDevice(uint deviceId)
        {
            DeviceData device = null;

            if(_availableDevices.ContainsKey(deviceId))
            {
                device = _availableDevices[deviceId];
            }

            return device;
        }

        /// <summary>
        /// TryAdd returns false when the id is already present. After AddAttempts false results in
        /// a row, the method throws FailedToAddAvailableDevice. Any exception inside the loop,
        /// including a null device, is rethrown as AddToAvailableDevicesException.
        /// </summary>
        public void AddDevice(DeviceData device)
        {
            bool addSuccess = false;

            for(int i = 0; !addSuccess && i < AddAttempts; i++)
            {
                try
                {
                    addSuccess = _availableDevices.TryAdd(device.DeviceId, device);
                }
                catch(Exception)
                {
                    throw new AvailableDevicesException(ResourceStrings.AddToAvailableDevicesException);
                }
            }

            if(!addSuccess)
            {
                throw new AvailableDevicesException(ResourceStrings.FailedToAddAvailableDevice);
            }
        }

        /// <summary>
        /// Empties the set but keeps the subscribed handlers.
        /// </summary>
        public void RemoveAvailableDevices()
        {
            _availableDevices.Clear();
        }

        public IEnumerable<DeviceData> Devices
        {
            get
            {
                return _availableDevices.Values;
            }
        }

        public void SubscribeForAvailableDevicesNotifications(Action<IEnumerable<DeviceData>> handler)
        {
            // Delegate equality stops the same handler from being added twice, so repeated
            // subscriptions with one handler still give a single notification.
            if(!_devicesAvailableHandlers.Contains(handler))
            {
                _devicesAvailableHandlers.Add(handler);
            }
        }

        public async Task NotifyAvailableDevicesHandlers(DeviceData deviceInfo)
        {
            // Both lists are copied first, so later subscriptions or additions do not change what
            // this round sends.
            List<Action<IEnumerable<DeviceData>>>   devicesAvailableHandlersCopy = new List<Action<IEnumerable<DeviceData>>>(_devicesAvailableHandlers);
            List<DeviceData>                        availableDevices = new List<DeviceData>(_availableDevices.Values);

            // Each handler gets the full list, not only the new device. The call is only queued
            // on the thread pool, so each await finishes before the handler has run, and handler
            // exceptions never reach here.
            foreach(var handler in devicesAvailableHandlersCopy)
            {
                await Task.Run(() =>
                {
                    return ThreadPool.QueueUserWorkItem<IEnumerable<DeviceData>>(handler, availableDevices, false);
                });
            }
        }
    }
}
