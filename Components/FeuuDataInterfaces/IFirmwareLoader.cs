namespace FeuuDataInterfaces
{
    /// <summary>
    /// Reads a firmware header file and stores the files it names.
    /// </summary>
    public interface IFirmwareLoader
    {
        InEXTEmbeddedSoftware Create(string file);
    }
}
