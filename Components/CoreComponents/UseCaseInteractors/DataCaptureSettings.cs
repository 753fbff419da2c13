using System;
using CoreComponents.DomainEntities;
using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Settings for starting or setting up a data capture: the parameters to capture, the file to
    /// record to and the handlers that receive captured and chartable items.
    /// </summary>
    public class DataCaptureSettings
    {
        public DataCaptureFilter Filter { get; set; }

        public string DataCaptureDestination { get; set; }

        public Action<DataCaptureItem> CaptureDataHandler { get; set; }

        public Action<DataCaptureItem> ChartDataHandler { get; set; }

        public bool RecordData { get; set; }
    }
}
