/*
 * Defines the states FaultLogDataReader uses to decide how each pump reply is handled.
 */
namespace BrasaNex
{
    public partial class FaultLogDataReader
    {
        //The current processing state.
        private enum ProcessingState
        {
            Idle,
            ReadIdentity,
            FaultLogQuery,
            FaultLogProcess,
            Error
        }

    }
}
