/*
 * Interface for controlling a fault log reader: start, stop, enumerate entries, identify the
 * client, save text, and set the data consumer.
 */
namespace InterfaceAdapters.FaultLog
{
    public interface IFaultLogAccessor
    {
        void Stop();

        void Start();

        void Save(string path, string text);

        void IdentifyClient();

        void EnumerateLogEntries();

        IFaultLogDataConsumer DataConsumer { get; set; }
    }
}
