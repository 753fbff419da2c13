/*
 * Interface for reading a device's user configuration through a callback, writing holding
 * registers, and holding a settable Sequence.
 */
using DeviceDataModel;
using PumpDataInterfaces;
using System;

namespace InterfaceAdapters.DeviceInterfaces
{
    public interface IUserConfigurationAccessor
    {
        Sequence Sequence { get; set; }

        void ReadUserConfig(Action<IPumpDataParameter> dataAvailableHandler, DeviceData activeDevice);

        /// <summary>
        /// Converts in both directions between raw register values and watts; raw to watts returns
        /// an int, and watts take a float.
        /// </summary>
        int ConvertRegisterDataToWatts(int rawData);

        ushort ConvertWattsToRawRegisterData(float watts);

        void WriteHoldingRegister(ushort register, ushort[] values, DeviceData deviceData);
    }

}
