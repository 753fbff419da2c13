/*
 * Maps pump monitor items onto data capture items, keeping each item's timestamp and copying each
 * parameter's name and value one to one.
 */
namespace InterfaceAdapters.Converters
{
    using DeviceDataModel;
    using DeviceDataModel.Monitor;
    using System.Collections.Generic;

    public class PumpMonitorDataConverter
    {
        public DataCaptureItem ConvertMonitorItem(PumpMonitorItem loggableItem)
        {
            return new DataCaptureItem(ConvertDataLogParamsCollection(loggableItem.Params), loggableItem.TimeStamp);
        }

        public DataCaptureParameter ConvertDataLogParameter(PumpMonitorParameter dataParam)
        {
            return new DataCaptureParameter(dataParam.ParameterName, dataParam.ParameterValue);
        }

        public IEnumerable<DataCaptureParameter> ConvertDataLogParamsCollection(IEnumerable<PumpMonitorParameter> dataLogParams)
        {
            // The list is filled eagerly, so the parameters are enumerated once at conversion
            // time. A null collection throws NullReferenceException in the foreach.
            List<DataCaptureParameter> toReturn = new List<DataCaptureParameter>();
            foreach (PumpMonitorParameter param in dataLogParams)
            {
                toReturn.Add(ConvertDataLogParameter(param));
            }

            return toReturn;
        }
    }
}
