namespace PumpUpdaterInterfaces
{
    /// <summary>
    /// Programs a parameter set file into the pump; Update takes the file as its first argument.
    /// </summary>
    public interface IParameterSetUpdater : ISoftwareUpdater
    {
    }
}
