/*
 * Names the stages of a pump update, numbered 0 to 7 in declaration order, from
 * SEARCH_FOR_DEVICE_INFO to UPDATE_COMPLETE.
 */
namespace CoreComponents.DomainEntities
{
    public enum PumpUpdateProcessStage
    {
        SEARCH_FOR_DEVICE_INFO,
        SELECT_CLIENT_INTERFACE_FIRMWARE,
        UPDATE_CLIENT_INTERFACE_FIRMWARE,
        SELECT_FIRMWARE,
        UPDATE_FIRMWARE,
        SELECT_PARAMETER_SET,
        UPDATE_PARAMETER_SET,
        UPDATE_COMPLETE
    }
}
