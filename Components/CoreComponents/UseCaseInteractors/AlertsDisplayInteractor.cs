/*
 * Polls the active device for fault alarms and then warnings on a background thread, and hands
 * each received alert to a handler set through Handle. The constructor registers for active-device
 * notices and starts the thread. HandleActiveDeviceChanged sets the connection flag and event that
 * gate each polling round. Each gateway read answers through AlertsDataReceived, which buffers and
 * reports the item under the object lock and wakes the poller. Dispose stops the loop through the
 * closing flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CoreComponents.BoundaryInterfaces;
using ConnectionManagerInterfaces;
using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Interactor that's responsible for periodically reading the alerts
    /// pending on the device and passing it on to the interface
    /// </summary>
    public class AlertsDisplayInteractor : IActiveDeviceChangedHandler, IRequestHandler<AlertsDisplayRequestMessage, AlertsDisplayResponseMessage>, IDisposable
    {
        /// <summary>
        /// This is the longest wait for one read's reply. The wait runs to its full 10 s when no
        /// data comes back, or when processing is inactive and AlertsDataReceived never signals.
        /// </summary>
        private const int DEFAULT_WAIT_INTERVAL_MS = 10000;

        /// <summary>
        /// Default sleep between polling rounds. The constructor copies it into
        /// PeriodicIntervalAlertsCheckMSecs.
        /// </summary>
        private const int PAUSE_INTERVAL_MS = 5000;

        /// <summary>
        /// AlertsDataReceived sets this event. Because it resets automatically, one signal releases
        /// only one wait, so each read waits for a reply of its own.
        /// </summary>
        private AutoResetEvent _receivedAlertEvent = new AutoResetEvent(false);

        /// <summary>
        /// Set while a device is active and reset when the device goes away. As a manual-reset
        /// event, it stays set across rounds.
        /// </summary>
        private ManualResetEvent _activeConnectionEvent = new ManualResetEvent(false);

        public AlertsDisplayResponseMessage Handle(AlertsDisplayRequestMessage request)
        {
            AlertsDisplayResponseMessage response = new AlertsDisplayResponseMessage();
            // Takes the same lock as the poller and the callbacks, so the handler cannot change in
            // the middle of a report.
            lock (this)
            {
                // Any other request type leaves the state unchanged. The response carries no data
                // in either case.
                switch (request.RequestType)
                {
                    case AlertsDisplayRequestMessageType.PERFORM_ALERTS_PROCESSING:
                        // Replaces any earlier handler. A null handler still turns processing on,
                        // but ReportAlerts then clears each batch without delivering it.
                        _alertsHandler = request.AlertsDataAvailableHandler;
                        AlertsHandlingActive = true;
                        break;
                    case AlertsDisplayRequestMessageType.STOP_ALERTS_PROCESSING:
                        _alertsHandler = null;
                        AlertsHandlingActive = false;
                        break;
                }
            }

            return response;
        }

        public bool AlertsHandlingActive { get; private set; }

        private DeviceData _activeDevice;

        private IDeviceConnectionBroker _connectionBroker;

        private IWarningsAlertsDisplayGateway _warningsGateway;

        private IFaultAlertsDisplayGateway _alarmsGateway;

        private IList<AlertsData> _receivedAlerts = new List<AlertsData>();

        private Action<IEnumerable<AlertsData>> _alertsHandler;

        private Thread _dataProcessingThread;

        private bool _activeConnection;

        private bool _closing;

        public AlertsDisplayInteractor(IWarningsAlertsDisplayGateway warningsGateway, IFaultAlertsDisplayGateway alarmsGateway, IDeviceConnectionBroker connectionBroker)
        {
            _warningsGateway = warningsGateway;
            _alarmsGateway = alarmsGateway;
            PeriodicIntervalAlertsCheckMSecs = PAUSE_INTERVAL_MS;
            AlertsHandlingActive = false;
            _connectionBroker = connectionBroker;
            // Until the first device notice arrives, _activeConnection is false and the loop only
            // sleeps.
            _connectionBroker.RegisterForActiveDeviceNotification(HandleActiveDeviceChanged);

            _dataProcessingThread = new Thread(RefreshAlertsData);
            _dataProcessingThread.Name = "show_alerts_interactor_processing";
            _dataProcessingThread.IsBackground = true;
            _dataProcessingThread.Start();
        }

        /// <summary>
        /// Interval between subsequent checks for new/pending alerts
        /// One interval is the time taken to check alarms. The second interval 
        /// is the time take to check warnings
        /// </summary>
        public int PeriodicIntervalAlertsCheckMSecs { get; set; }

        /// <summary>
        /// Loops until Dispose sets _closing. With defaults and no replies, one active round takes
        /// about 10 s + 10 s of waiting plus a 5 s sleep, so about 25 s.
        /// </summary>
        private void RefreshAlertsData()
        {
            while (!_closing)
            {
                try
                {
                    //Wait for an active connection
                    if (_activeConnection && _activeConnectionEvent.WaitOne())
                    {
                        // Checked again before each read, because a device notice on another
                        // thread can clear the flag during the previous wait.
                        if (_activeConnection)
                        {
                            _alarmsGateway.ReadData(AlertsDataReceived);
                            _receivedAlertEvent.WaitOne(DEFAULT_WAIT_INTERVAL_MS);
                        }

                        if (_activeConnection)
                        {
                            _warningsGateway.ReadData(AlertsDataReceived);
                            _receivedAlertEvent.WaitOne(DEFAULT_WAIT_INTERVAL_MS);
                        }
                    }
                }
                catch
                {
                    //Reset the data pipeline
                    _warningsGateway.Reset();
                    // After any exception in a round, both gateways and any pending reply signal
                    // are reset. The loop then sleeps as usual and continues.
                    _alarmsGateway.Reset();
                    _receivedAlertEvent.Reset();
                }

                Thread.Sleep(PeriodicIntervalAlertsCheckMSecs);
            }

            // When the loop ends, leftover alerts are dropped under the lock the callbacks use.
            lock(this)
            {
                _receivedAlerts.Clear();
            }
        }

        /// <summary>
        /// Monitor locks are reentrant, so calls from methods that already hold the lock are fine.
        /// The handler gets a copy, which the Clear that follows does not touch. While processing
        /// is inactive, alerts stay buffered.
        /// </summary>
        private void ReportAlerts()
        {
            lock(this)
            {
                if (AlertsHandlingActive)
                {
                    _alertsHandler?.Invoke(new List<AlertsData>(_receivedAlerts));

                    _receivedAlerts.Clear();
                }
            }
        }

        public void Dispose()
        {
            // Cleared first, so gateway callbacks that arrive later drop their data.
            AlertsHandlingActive = false;

            //Make sure we're done,  to close the main thread
            _closing = true;

            //Make sure that any buffered data is flushed
            _warningsGateway.Reset();

            //Clear any data
            _alarmsGateway.Reset();

            _activeConnectionEvent.Reset();
        }

        #region IActiveDeviceChangedHandler Implementation
        /// <summary>
        /// Resets both gateways and clears unreported alerts, so nothing from the previous device
        /// reaches the handler. The ReportAlerts call that follows therefore gives an active
        /// handler an empty list.
        /// </summary>
        public void HandleActiveDeviceChanged(DeviceData deviceData)
        {
            lock(this)
            {
                _activeDevice = deviceData;

                //Flush any buffered warnings
                _warningsGateway.Reset();

                //Flush any buffered alarms
                _alarmsGateway.Reset();

                if (deviceData == null)
                {
                    _activeConnection = false;
                }
                else
                {
                    _activeConnection = true;
                }

                //Clear the handled alerts and report any alerts that are pending
                _receivedAlerts.Clear();
                ReportAlerts();
            }

            // The event changes after the lock is released. The poller reads _activeConnection
            // both before and after its wait.
            if (deviceData == null)
            {
                _activeConnectionEvent.Reset();
            }
            else
            {
                _activeConnectionEvent.Set();
            }
        }
        #endregion

        /// <summary>
        /// Runs once for each read's reply. Outside active processing, the item is dropped and no
        /// signal is sent, so the poller waits out the full 10 s.
        /// </summary>
        private void AlertsDataReceived(AlertsData rxData)
        {
            lock(this)
            {
                if (AlertsHandlingActive)
                {
                    _receivedAlerts.Add(rxData);
                    ReportAlerts();

                    // Lets the poller move on to the next read without waiting out the timeout.
                    _receivedAlertEvent.Set();
                }
            }
        }
    }
}
