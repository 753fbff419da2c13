namespace nST2.viewmodels
{
    /// <summary>
    /// Chart page of data capture.
    /// </summary>
    public interface IParameterChartViewModel : ViewModelBase
    {
    }
}
