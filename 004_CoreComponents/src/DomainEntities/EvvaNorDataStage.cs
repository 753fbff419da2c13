namespace CoreComponents.DomainEntities
{
    /// <summary>
    /// Stages reported by the sync interactor's start, completion and error events; All stands for
    /// every stage at once.
    /// </summary>
    public enum EvvaNorDataStage
    {
        Firmware,
        ParameterSet,
        FileType,
        FileData,
        All
    }
}
