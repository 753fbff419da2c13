namespace InterfaceAdapters.FaultLog
{
    using BrasaNex;

    /// <summary>
    /// Reads the fault log through the device's fault log data accessor and hands each result to
    /// DataConsumer: the device information on Start, the identity on IdentifyClient, and every
    /// log entry on EnumerateLogEntries, followed by null when the log has been read.
    /// </summary>
    public class FaultLogAccessor : IFaultLogAccessor
    {
        private IFaultLogDataAccessor _dataAccessor;

        public FaultLogAccessor(IFaultLogDataAccessor dataAccessor)
        {
            _dataAccessor = dataAccessor;
        }

        public IFaultLogDataConsumer DataConsumer { get; set; }

        public void Start()
        {
            _dataAccessor.Start((idData, pumpHistory, driveHistory, fullScaleValues) =>
                DataConsumer?.DeviceInfoAvailable(idData, pumpHistory, driveHistory, fullScaleValues));
        }

        public void Stop()
        {
            _dataAccessor.Stop();
        }

        public void IdentifyClient()
        {
            _dataAccessor.IdentifyClient((idData, pumpHistory, driveHistory, fullScaleValues) =>
                DataConsumer?.ClientIdentified(idData, pumpHistory, driveHistory, fullScaleValues));
        }

        public void EnumerateLogEntries()
        {
            _dataAccessor.EnumerateLogEntries(entry => DataConsumer?.FaultLogEntryExtracted(entry));
        }

        public void Save(string path, string text)
        {
            _dataAccessor.Save(path, text);
        }
    }
}
