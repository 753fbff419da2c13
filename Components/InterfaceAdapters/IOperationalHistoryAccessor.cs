/*
 * Interface for a device's operational and extended history: read each through a callback, write
 * data to an address, and apply or reset a Sequence.
 */
using DeviceDataModel;
using PumpDataInterfaces;
using System;

namespace InterfaceAdapters
{
    public interface IOperationalHistoryAccessor
    {
        Sequence Sequence { get; set; }

        ExtendedHistory ExtendedHistory { get; set; }

        void ApplySequence(Sequence sequence);

        /// <summary>
        /// Both reads take the target device explicitly and deliver each parameter through the
        /// callback.
        /// </summary>
        void ReadOperationalHistoryData(
            Action<IPumpDataParameter> dataAvailableHandler, 
            DeviceData activeDevice);

        void ReadExtendedHistoryData(
            Action<IPumpDataParameter> dataAvailableHandler, 
            DeviceData activeDevice);

        void WriteData(ushort destinationAddress, ushort[] dataToWrite, DeviceData activeDevice);

        /// <summary>
        /// The reset takes both the sequence to use and the device it applies to.
        /// </summary>
        void ResetHistory(Sequence sequence, DeviceData device);
    }
}
