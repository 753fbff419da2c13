/*
 * Buffers captured items coming from the pump monitor gateway so that a consumer can pull them one
 * at a time. The constructor registers DataLoggingItemAvailable as the monitor's capture handler.
 * Items are buffered only between SetupDataCapture, which applies the filter and clears the
 * buffer, and StopDataCapture, which clears it again. FormatCaptureData works separately and
 * renames parameters to their configured display titles.
 */
using System.Collections.Generic;

using Common;

using DeviceDataModel;

using InterfaceAdapters.Resources;

using ConfigurationSettingsInterfaces;

using CoreComponents.BoundaryInterfaces;
using CoreComponents.DomainEntities;

namespace InterfaceAdapters
{
    public class DataCaptureGateway : IDataCaptureGateway
    {
        public DeviceData ActiveDevice { get; set; }

        public DataCaptureGateway(IPumpMonitorGateway monitor, IAppSettingsConfig appConfig)
        {
            _itemsBuffer = new BlockingMessageBuffer<DataCaptureItem>(1500000, 2, 3000);
            _appConfig = appConfig;
            _pumpMonitor = monitor;
            _pumpMonitor.AddDataCaptureHandler(DataLoggingItemAvailable);
            StartedDataCapture = false;
        }

        #region IDataCaptureGateway implementation
        public bool StartedDataCapture { get; private set; }

        /// <summary>
        /// Returns null while capture is not running. Otherwise the buffer fills item, and what it
        /// leaves there when it has nothing depends on BlockingMessageBuffer.
        /// </summary>
        public DataCaptureItem GetNextItem()
        {
            DataCaptureItem item = null;
            if (StartedDataCapture)
            {
                _itemsBuffer.ExtractNextItem(ref item);
            }

            return item;
        }

        public void StopDataCapture()
        {
            StartedDataCapture = false;
            _itemsBuffer.Clear();
        }

        public void SetupDataCapture(DataCaptureFilter filter)
        {
            _pumpMonitor.FilterMonitorData(filter);

            // The buffer is cleared before the flag is set, so each capture run starts with an
            // empty buffer.
            _itemsBuffer.Clear();

            StartedDataCapture = true;
        }
        #endregion

        public void DataLoggingItemAvailable(DataCaptureItem item)
        {
            // Null items and items arriving outside a capture run are ignored.
            if (StartedDataCapture && item != null)
            {
                _itemsBuffer.TryAddingNewItem(item);
            }
        }

        /// <summary>
        /// Keeps only the parameters whose name matches an element's Parameter for the active
        /// device, renamed to that element's title; the first match wins. With no active device the
        /// result has no parameters. If the lookup fails, the exception is swallowed and the result
        /// keeps only the parameters added before the failure.
        /// </summary>
        public DataCaptureItem FormatCaptureData(DataCaptureItem item)
        {
            var displayConfigSet = _appConfig.DisplaySettings.Displays;
            var displayParams = new List<DataCaptureParameter>();

            try
            {
                if (ActiveDevice != null)
                {
                   var elements = _appConfig.GetFeatureDisplayElements(ResourceStrings.LoggingParametersConfigId,
                                                                        ActiveDevice.DeviceFamily,    
                                                                        ActiveDevice.DeviceVariant);

                    foreach (var param in item.Params)
                    {
                        foreach (var element in elements)
                        {
                            if (param.Name == element.Parameter)
                            {
                                displayParams.Add(new DataCaptureParameter(element.Title, param.Value));
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return new DataCaptureItem(displayParams);
        }

        #region Private items
        private IPumpMonitorGateway _pumpMonitor;
        private BlockingMessageBuffer<DataCaptureItem> _itemsBuffer;
        private IAppSettingsConfig _appConfig;
        #endregion
    }
}
