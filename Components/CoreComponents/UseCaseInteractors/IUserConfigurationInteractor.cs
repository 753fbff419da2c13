/*
 * Declares a single Handle entry point for user configuration request messages, plus an event that
 * publishes pump status data to subscribers.
 */
using System;
using DeviceDataModel;
using CoreComponents.BoundaryInterfaces;
using PumpDataInterfaces;
using CoreComponents.DomainEntities;

namespace CoreComponents.UseCaseInteractors
{
    public interface IUserConfigurationInteractor
    {
        void Handle(UserConfigurationRequestMessage request);

        event Action<PumpStatusData> OnPumpStatusData;
    }
}
