using PumpDataInterfaces;
using DeviceDataModel;
using System.Collections.Generic;
using System;

namespace CoreComponents.BoundaryInterfaces
{
    /// <summary>
    /// One write request: the parameter to write and the raw 16-bit register words to send for it.
    /// </summary>
    public struct ParameterWriteData
    {
        public string paramName;
        /// <summary>
        /// Holds register words, so a 32-bit value takes two entries; an empty or null array gives
        /// that parameter nothing to write.
        /// </summary>
        public ushort[] dataToWrite;
    }


    /// <summary>
    /// Interface will be used to read, write and rest number generic, logical, shallow and group data attributes.
    /// </summary>
    public interface IUserConfigurationGateway
    {
        /// <summary>
        /// Read the given number attributes and respond with the calling methods provided event handler
        /// </summary>
        /// <param name="dataAvailableHandler">'Call back' method when data becomes available</param>
        void ReadDefaults(Action<IPumpDataParameter> dataAvailableHandler, DeviceData activeDevice);

        /// <summary>
        /// Does a bulk read of all config data in the data dictionary
        /// Returns raw read data in the given object 
        /// Use calling method provided callback to respond with the requested data
        /// </summary>
        void ReadUserConfigData(Action<IPumpDataParameter> dataAvailableHandler, DeviceData activeDevice);

        /// <summary>
        /// Write the given number of attributes to the slave
        /// Completed event raised once writes are complete
        /// </summary>
        /// <param name="dataCollection">Collection of data struct to write (Params name to write, array of data to write)</param>
        void WriteUserConfigData(IEnumerable<ParameterWriteData> dataCollection, DeviceData activeDevice);
    }
}
