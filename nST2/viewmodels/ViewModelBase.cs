namespace nST2.viewmodels
{
    /// <summary>
    /// Marks a view model that can be shown as a page (the CurrentViewModel of a panel).
    /// </summary>
    public interface ViewModelBase
    {
    }
}
