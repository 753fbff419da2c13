namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Status reported for bearing conditioning: 0 is idle, 1 to 4 are the running phases.
    /// </summary>
    public enum BearingConditioningStatus
    {
        IDLE = 0
    }
}
