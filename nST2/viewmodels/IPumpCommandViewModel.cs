namespace nST2.viewmodels
{
    /// <summary>
    /// Pump control buttons and run-status indicators.
    /// </summary>
    public interface IPumpCommandViewModel
    {
    }
}
