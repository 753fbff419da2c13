namespace nST2.viewmodels
{
    /// <summary>
    /// Key-parameter panel: the status gauge or the hidden gauge.
    /// </summary>
    public interface IKeyParameterViewModel
    {
    }
}
