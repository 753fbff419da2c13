/*
 * Declares pump commands: start, stop, standby on, standby off, closing the vent, and preparing a
 * transaction.
 */
namespace CoreComponents.BoundaryInterfaces
{
    public interface IPumpCommandProcessorGateway
    {
        void InitialiseTransaction();
        void StartPump();
        void StopPump();
        void StandbyOn();
        void StandbyOff();
        void CloseVent();
    }
}
