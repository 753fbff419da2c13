namespace nST2.viewmodels
{
    /// <summary>
    /// Pump update wizard.
    /// </summary>
    public interface IPumpUpdaterViewModel
    {
    }
}
