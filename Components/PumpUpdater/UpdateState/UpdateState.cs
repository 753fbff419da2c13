/*
 * Holds the update's current step, which starts as Idle.
 */
namespace PumpUpdater.UpdateState
{
    public class UpdateState
	{
        public UpdateStateType CurrentState { get; set; }

        public UpdateState()
        {
            CurrentState = UpdateStateType.Idle;
        }

	}
}
