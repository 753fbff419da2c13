/*
 * Declares status bar updates: parameter title and value pairs and a numeric comms error status go
 * to handlers the caller supplies.
 */
using System;

namespace CoreComponents.UseCaseInteractors
{
    public interface IPumpDetailsStatusBarInteractor
    {
        void StatusBarValuesAvailable(string paramTitle, string paramValue);

        void UpdateStatusBarParameterValues(Action<string, string> dataAvailableHandler);

        void UpdateCommsErrorStatus(Action<uint> statusAvailableHandler);
    }
}
