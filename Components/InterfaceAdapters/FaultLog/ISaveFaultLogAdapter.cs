/*
 * Saves fault log text, with the pump serial number passed alongside it.
 */
namespace InterfaceAdapters.FaultLog
{
    public interface ISaveFaultLogAdapter
    {
        void Save(string text, string pumpSerialNumber);
    }
}
