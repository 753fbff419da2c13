/*
 * Passes recording calls straight through to the IDataCaptureRecorder supplied in the constructor,
 * and hands the chosen logging parameters to the recorder as its capture fields.
 */
using CoreComponents.BoundaryInterfaces;

using DeviceDataModel;

using InterfaceAdapters.DeviceInterfaces;

namespace InterfaceAdapters
{
    public class DataRecorderGateway : IDataRecorderGateway
    {
        public void StartRecording()
        {
            _recorder.StartRecording();
        }

        #region IDataRecorderGateway Interface implementation
        public string DestinationFile
        {
            get { return _recorder.DestinationFile; }
            set { _recorder.DestinationFile = value; }
        }

        public void ApplySelectedLoggingParameters(string[] logParams)
        {
            _recorder.DataCaptureFields = logParams;
        }

        public void StopRecording()
        {
            _recorder.StopRecording();
        }

        public bool StartedRecording()
        {
            return _recorder.StartedRecording;
        }

        public void SaveDataItem(DataCaptureItem item)
        {
            _recorder.StoreDataItem(item);
        }

        /// <summary>
        /// Stored only on this gateway; nothing shown passes it to the recorder.
        /// </summary>
        public ushort RecordingInterval { get; set; }
        #endregion

        public DataRecorderGateway(IDataCaptureRecorder recorder)
        {
            _recorder = recorder;
        }

        #region Private properties
        private IDataCaptureRecorder _recorder;
        #endregion
    }
}
