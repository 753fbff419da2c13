/*
 * Keeps a list of handlers and passes each given active device, including null, to every
 * registered handler in the order they were added.
 */
using System.Collections.Generic;
using CoreComponents.BoundaryInterfaces;
using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Dispatcher that handles dispatching notifications when a device becomes active
    /// or if its configuration changes
    /// </summary>
    public class ActiveDeviceChangedNotifier : IActiveDeviceChangedNotifier
    {
        private IList<IActiveDeviceChangedHandler> _activeDeviceChangedHandlers;

        /// <summary>
        /// A null handler is refused and false is returned. The same handler can be added twice,
        /// and it is then called twice.
        /// </summary>
        public bool RegisterActiveDeviceChangedHandler(IActiveDeviceChangedHandler handler)
        {
            bool registered = false;
            if (handler != null)
            {
                _activeDeviceChangedHandlers.Add(handler);
                registered = true;
            }

            return registered;
        }

        public void NotifyActiveDeviceChangedHandlers(DeviceData activeDevice)
        {
            // Handlers run one after another on the caller's thread. An exception from one handler
            // stops the rest from being called.
            foreach (var handler in _activeDeviceChangedHandlers)
            {
                handler.HandleActiveDeviceChanged(activeDevice);
            }
        }

        public ActiveDeviceChangedNotifier()
        {
            _activeDeviceChangedHandlers = new List<IActiveDeviceChangedHandler>();
        }
    }
}
