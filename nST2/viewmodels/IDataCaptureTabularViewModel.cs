namespace nST2.viewmodels
{
    /// <summary>
    /// Table page of data capture.
    /// </summary>
    public interface IDataCaptureTabularViewModel : ViewModelBase
    {
    }
}
