/*
 * Declares status monitoring that delivers PumpStatusData and a bool alarm state to two handlers
 * until stopped.
 */
using System;
using CoreComponents.DomainEntities;

namespace CoreComponents.UseCaseInteractors
{
    public interface IPumpStatusInteractor
    {
        void StartMonitoring(Action<PumpStatusData> statusHandler, Action<bool> alarmSetStateHandler);
        void StopMonitoring();
    }
}
