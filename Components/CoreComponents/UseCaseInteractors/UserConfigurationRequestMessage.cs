/*
 * Describes one user configuration request. The type and target device are fixed when it is built,
 * while the callbacks and the data to write are set afterwards as the type needs.
 */
using System;
using System.Collections.Generic;
using CoreComponents.BoundaryInterfaces;
using DeviceDataModel;
using PumpDataInterfaces;

namespace CoreComponents.UseCaseInteractors
{
    public class UserConfigurationRequestMessage
    {

        public UserConfigRequestType RequestType { get; private set; }

        public DeviceData Device { get; private set; }

        public Action<IPumpDataParameter>  UserConfigDataAvailableHandler { get; set; }

        public Action ErrorResponseHandler { get; set; }

        /// <summary>
        /// Handle reads this only for WRITE_CONFIG requests.
        /// </summary>
        public IEnumerable<ParameterWriteData> ParamDataToWrite { get; set; }

        public UserConfigurationRequestMessage(UserConfigRequestType requestType, DeviceData activeDevice)
        {
            this.RequestType = requestType;
            Device = activeDevice;
        }

    }
}
