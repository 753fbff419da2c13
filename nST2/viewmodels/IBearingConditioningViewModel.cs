namespace nST2.viewmodels
{
    /// <summary>
    /// Bearing conditioning screen.
    /// </summary>
    public interface IBearingConditioningViewModel
    {
    }
}
