/*
 * Declares a fault log that can only be started and stopped.
 */
namespace CoreComponents.DomainEntities
{
    public interface IFaultLog
    {
        void Stop();
        void Start();
    }
}
