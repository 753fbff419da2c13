/*
 * Declares device discovery and connection: StartSearch reports the devices it finds and its
 * completion through two callbacks, StopSearch takes its own completion callback, and
 * ActivateDevice selects a device by ID.
 */
using DeviceDataModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CoreComponents.UseCaseInteractors
{
     public interface IShowDevicesInteractor 
     {
         Task StartSearch(Action searchCompleteHandler, Action<IEnumerable<DeviceData>> devicesAvailableHandler);
         void StopSearch(Action searchCompleteHandler);

         Task ActivateDevice(uint deviceId);
         void DisconnectActiveDevice();
     }
     
}
