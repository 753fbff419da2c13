namespace FeuuDataInterfaces
{
    /// <summary>
    /// The stages of a sync with the server, in the order they run; All stands for the whole sync.
    /// Some callers name the parameter set stage ParamSets.
    /// </summary>
    public enum SyncStage
    {
        Firmware,
        ParameterSet,
        FileType,
        FileData,
        All,
        ParamSets = ParameterSet
    }
}
