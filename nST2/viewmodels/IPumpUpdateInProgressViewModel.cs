namespace nST2.viewmodels
{
    /// <summary>
    /// Progress page of the pump update wizard.
    /// </summary>
    public interface IPumpUpdateInProgressViewModel : ViewModelBase
    {
    }
}
