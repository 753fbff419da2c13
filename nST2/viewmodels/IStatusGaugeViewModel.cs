namespace nST2.viewmodels
{
    /// <summary>
    /// Key-parameter gauges of the active device.
    /// </summary>
    public interface IStatusGaugeViewModel : ViewModelBase
    {
    }
}
