/*
 * Lists sync stages; each uppercase alias shares the value of the member it names, so both compare
 * equal.
 */
namespace CoreComponents.DomainEntities
{
    public enum EvvaNorDataStage
    {
        Firmware,
        ParameterSet,
        FileType,
        FileData,
        All,
        FIRMWARE = Firmware,
        PARAMETER_SET = ParameterSet,
        FILE_TYPE = FileType,
        FILE_DATA = FileData,
        SYNC_ALL_DATA = All
    }
}
