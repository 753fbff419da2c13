/*
 * A single kind of parameter view request; ReadParamData is an alias of READ.
 */
namespace CoreComponents.UseCaseInteractors
{
    public enum ParameterViewRequestRequestType
    {
        READ,
        ReadParamData = READ
    }
}
