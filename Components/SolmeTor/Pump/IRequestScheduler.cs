using DeviceDataModel;
using ModbusDeviceInterfaces;
using PumpDataInterfaces;
using System;
using System.Collections.Generic;

namespace SolmeTor.Pump
{
    public interface IRequestScheduler
    {
        //Action that will be fired to push data received from the pump.
        Action<IPumpDataParameter> HandleDataReceivedFromPump { get; set; }
        //Action that will be fired to indicate error has happened during polling/communication.
        Action ErrorReceived { get; set; }
        DeviceData ActiveDevice { get; set; }

        /// <summary>
        /// Returns the transaction used to poll the monitored parameters.
        /// </summary>
        ITransaction InitMonitorTransaction();

        /// <summary>
        /// Polling results and failures come back through HandleDataReceivedFromPump and
        /// ErrorReceived, so both should be set before polling starts.
        /// </summary>
        void BeginRequestPolling(int interval, byte slaveAddress);
        /// <summary>
        /// Switches which parameters are requested for the sequence with the given ID.
        /// </summary>
        void RequestNewSequence(string id, ICollection<string> chosenParameters);
    }
}
