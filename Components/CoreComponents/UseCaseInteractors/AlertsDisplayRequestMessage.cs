using System;
using System.Collections.Generic;
using System.Linq;
using CoreComponents.BoundaryInterfaces;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Controls the alerts display interactor
    /// </summary>
    public class AlertsDisplayRequestMessage
    {
        /// <summary>
        /// Gets/sets the type of action to be performed
        /// </summary>
        public AlertsDisplayRequestMessageType RequestType { get; set; }

        /// <summary>
        /// Gets/sets the handler to be invoked when an alert is pending
        /// </summary>
        public Action<IEnumerable<AlertsData>> AlertsDataAvailableHandler { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="requestType">Type of action</param>
        /// <param name="alertsHandler">Handler to be notified with alerts</param>
        public AlertsDisplayRequestMessage(AlertsDisplayRequestMessageType requestType = AlertsDisplayRequestMessageType.PERFORM_ALERTS_PROCESSING,
            Action<IEnumerable<AlertsData>> alertsHandler = null)
        {
            // Without arguments the request starts processing with no handler, so alerts are
            // collected but passed to nobody until a handler is supplied.
            RequestType = requestType;
            AlertsDataAvailableHandler = alertsHandler;
        }
    }

    /// <summary>
    /// Response message from the alerts display interactor
    /// </summary>
    public class AlertsDisplayResponseMessage
    {

    }
}
