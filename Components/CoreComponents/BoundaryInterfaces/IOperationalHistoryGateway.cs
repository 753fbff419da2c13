/*
 * Declares reading, writing and resetting a device's operational history. Reads come back one
 * IPumpDataParameter at a time through a callback, and writes take a batch of ParameterWriteData.
 * Extended history has its own request, parameter list and file output.
 */
using System;
using System.Collections.Generic;
using DeviceDataModel;
using PumpDataInterfaces;

namespace CoreComponents.BoundaryInterfaces
{
    public interface IOperationalHistoryGateway
    {
        void ReadData(Action<IPumpDataParameter> dataAvailableHandler, DeviceData activeDevice);
        void WriteData(IEnumerable<ParameterWriteData> data, DeviceData activeDevice);

        void ResetMajorService(DeviceData device);
        void ResetMinorService(DeviceData device);
        void ResetRunTimeData(DeviceData device);
        void ResetDriveHistory(DeviceData device);
        void ResetExtendedHistoryData();

        void ProcessExtendedHistoryRequest(DeviceData device, string extHistroyFilePath);

        /// <summary>
        /// Unlike the other members, this is shared state, not an action: any holder of the
        /// interface can both read it and set it.
        /// </summary>
        bool _isExtendedHistoryWritten { get; set; }

        void WriteExtHistoryDataToFile();
        bool DoesExtendedParameterExist(string paramKey);
        void AddExtendedHistoryParameter(string paramValue, bool isIdData);
    }
}
