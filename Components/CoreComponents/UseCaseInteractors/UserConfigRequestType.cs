/*
 * Lists user configuration requests numbered from zero; each RequestType alias equals the
 * uppercase member it names.
 */
namespace CoreComponents.UseCaseInteractors
{
    public enum UserConfigRequestType
    {
        READ_CONFIG = 0,
        WRITE_CONFIG,
        READ_DEFAULTS,
        RequestTypeReadConfig = READ_CONFIG,
        RequestTypeWriteConfig = WRITE_CONFIG,
        RequestTypeReadDefaults = READ_DEFAULTS
    }
}
