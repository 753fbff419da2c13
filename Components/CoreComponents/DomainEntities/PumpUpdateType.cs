/*
 * Chooses between updating software with parameters, or updating parameters only.
 */
namespace CoreComponents.DomainEntities
{
    public enum PumpUpdateType
    {
        UPDATE_SOFTWARE_AND_PARAMETERS,
        UPDATE_PARAMETERS_ONLY
    }
}
