namespace nST2.viewmodels
{
    /// <summary>
    /// List of parameters to add to the parameter view.
    /// </summary>
    public interface ISelectParameterListViewModel
    {
    }
}
