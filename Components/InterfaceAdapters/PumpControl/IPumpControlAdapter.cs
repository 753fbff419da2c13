/*
 * Commands for the pump: start, stop, enable or disable standby, and close the vent.
 */
namespace InterfaceAdapters.PumpControl
{
    public interface IPumpControlAdapter
    {
        void StartPump();

        void StopPump();

        void EnableStandby();

        void DisableStandby();

        void CloseVent();
    }
}
