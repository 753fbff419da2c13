/*
 * Starts and stops pump status monitoring by passing the caller's status and alarm callbacks
 * straight to the monitor gateway.
 */
using System;
using CoreComponents.BoundaryInterfaces;
using CoreComponents.DomainEntities;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Hands pump status and alarm monitoring on to the monitor gateway.
    /// </summary>
    public class PumpStatusInteractor : IPumpStatusInteractor
    {
        private IPumpMonitorGateway _gateway;

        public PumpStatusInteractor(IPumpMonitorGateway gateway)
        {
            _gateway = gateway;
        }

        public void StartMonitoring(Action<PumpStatusData> statusHandler, Action<bool> alarmSetStateHandler)
        {
            _gateway.StartUpdateMonitoring(statusHandler, alarmSetStateHandler);
        }

        /// <summary>
        /// Takes no handlers, so the gateway decides which callbacks stop.
        /// </summary>
        public void StopMonitoring()
        {
            _gateway.StopUpdateMonitoring();
        }
    }
}
