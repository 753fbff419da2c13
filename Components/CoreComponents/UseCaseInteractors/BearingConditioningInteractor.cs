/*
 * Runs bearing conditioning on an active device of pump type MOM and polls its status with a
 * timer. A notice for a MOM device sets up the gateway and starts a repeating timer whose ticks
 * request status. The gateway's status event updates the in-progress flag, forwards the value to
 * the registered handler, and sets the timer to 1 s while conditioning runs or 10 s otherwise.
 * When a MOM device is replaced by null, the timer is stopped and dropped and the handler is told
 * IDLE. Other pump types get no requests.
 */
using System;
using System.Threading.Tasks;
using CoreComponents.BoundaryInterfaces;
using ConnectionManagerInterfaces;
using DeviceDataModel;
using Identity = DeviceDataModel.Identity;
using System.Timers;

namespace CoreComponents.UseCaseInteractors
{
    public class BearingConditioningInteractor : IBearingConditioningInteractor
    {
        // Internal data
        private bool _isBconInProgress;
        private const int BCON_ACTIVE_STATUS_REQUEST_INTERVAL_IN_MS = 1000; //how often is status requested if the bcon is in progress
        private const int BCON_INACTIVE_STATUS_REQUEST_INTERVAL_IN_MS = 10000; //how often is status requested if bcon is not running
        private IDeviceConnectionBroker _connectionBroker;
        private DeviceData _activeDevice;
        private IBearingConditioningGateway _gateway;
        private System.Timers.Timer _statusTimer;

        // Interface
        private event Action<int> _statusDataHandler;
        /// <summary>
        /// Only one handler is kept. A non-null argument replaces the earlier one, and null is
        /// ignored.
        /// </summary>
        public void RegisterStatusDataHandler(Action<int> statusDataHandler)
        {
            if (statusDataHandler != null)
            {
                _statusDataHandler = statusDataHandler;
            }
        }

        /// <summary>
        /// Does nothing unless the active device is MOM. Once the start completes, conditioning is
        /// marked as running and the poll shortens to 1 s, but only while a timer exists.
        /// </summary>
        public async Task StartBearingConditioningAsync()
        {
            if (_activeDevice != null && _activeDevice.PumpId == Identity.PumpType.MOM)
            {
                await _gateway.StartBearingConditioningAsync();
                if (_statusTimer != null)
                {
                    _isBconInProgress = true;
                    CalculatePeriodicStatusRequestInterval();
                }
            }
        }

        /// <summary>
        /// Only sends the request. The flag and poll rate change when a later status report shows
        /// 0.
        /// </summary>
        public async Task StopBearingConditioningAsync()
        {
            if (_activeDevice != null && _activeDevice.PumpId == Identity.PumpType.MOM)
            {
                await _gateway.StopBearingConditioningAsync();
            }
        }


        public BearingConditioningInteractor(IBearingConditioningGateway gateway, IDeviceConnectionBroker connectionBroker)
        {
            _gateway = gateway;
            _connectionBroker = connectionBroker;

            // Status values arrive through this gateway event, not as return values of the
            // requests.
            _gateway.OnBearingConditioningStatusAvailable += StatusAvailable;
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
        }

        /// <summary>
        /// Any status above 0 counts as in progress. For example, 0 sets the poll back to 10 s and
        /// 3 keeps it at 1 s. The handler receives the raw value as an int.
        /// </summary>
        private void StatusAvailable(UInt16 status)
        {
            if (_activeDevice != null && _activeDevice?.PumpId == Identity.PumpType.MOM)
            {
                _isBconInProgress = status > 0;

                _statusDataHandler?.Invoke(status);

                CalculatePeriodicStatusRequestInterval();
            }
        }

        /// <summary>
        /// Needs a timer in place. Setting Interval on a running System.Timers.Timer restarts its
        /// countdown.
        /// </summary>
        private void CalculatePeriodicStatusRequestInterval()
        {
            if(_isBconInProgress)
            {
                _statusTimer.Interval = BCON_ACTIVE_STATUS_REQUEST_INTERVAL_IN_MS;
            }
            else
            {
                _statusTimer.Interval = BCON_INACTIVE_STATUS_REQUEST_INTERVAL_IN_MS;
            }
        }

        /// <summary>
        /// Disables any earlier timer and builds a new repeating one at the rate that matches
        /// _isBconInProgress. The new timer is left disabled for the caller to start.
        /// </summary>
        private void InitPeriodicStatusRequest()
        {
            if (_statusTimer != null)
            {
                _statusTimer.Enabled = false;
            }

            _statusTimer = new System.Timers.Timer();
            _statusTimer.Elapsed += new ElapsedEventHandler(OnRequestStatus);
            _statusTimer.AutoReset = true;
            CalculatePeriodicStatusRequestInterval();
            _statusTimer.Enabled = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread for each tick. The device is checked again because it can
        /// change between ticks.
        /// </summary>
        private void OnRequestStatus(Object source, ElapsedEventArgs e)
        {
            if (_activeDevice != null && _activeDevice?.PumpId == Identity.PumpType.MOM)
            {
                _gateway.RequestBearingConditioningStatus();
            }
        }

        /// <summary>
        /// A change from a MOM device to null stops polling and reports IDLE. A new MOM device
        /// points the gateway at its id, address and channel, then restarts polling on a new timer.
        /// Any other change only stores the device.
        /// </summary>
        public void DeviceChangedHandler(DeviceData activeDevice)
        {
            DeviceData previousDevice = _activeDevice;
            _activeDevice = activeDevice;

            if (activeDevice == null && previousDevice?.PumpId == Identity.PumpType.MOM)
            {
                _statusTimer.Enabled = false;
                _statusTimer = null;

                _statusDataHandler?.Invoke((int)BearingConditioningStatus.IDLE);
            }
            else if (activeDevice != null && activeDevice.PumpId == Identity.PumpType.MOM)
            {
                _gateway.Setup(activeDevice.DeviceId, activeDevice.DeviceAddress, activeDevice.Channel);

                InitPeriodicStatusRequest();
                if(!_statusTimer.Enabled)
                {
                    _statusTimer.Enabled = true;
                }
            }
        }

    }
}
