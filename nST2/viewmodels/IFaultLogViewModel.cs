namespace nST2.viewmodels
{
    /// <summary>
    /// Fault log screen.
    /// </summary>
    public interface IFaultLogViewModel
    {
    }
}
