namespace nST2.viewmodels
{
    /// <summary>
    /// Empty gauge page shown in place of the status gauge while no device is active.
    /// </summary>
    public interface IHiddenGaugeViewModel : ViewModelBase
    {
    }
}
