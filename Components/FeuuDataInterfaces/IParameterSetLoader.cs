namespace FeuuDataInterfaces
{
    /// <summary>
    /// Reads a parameter set file and stores it.
    /// </summary>
    public interface IParameterSetLoader
    {
        InEXTParameterInformation Create(string path);
    }
}
