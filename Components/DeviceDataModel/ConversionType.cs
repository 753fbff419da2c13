/*
 * Lists unit conversions; mixed-case names alias the upper-case members.
 */
namespace DeviceDataModel
{
    public enum ConversionType
    {
        NONE,
        PERCENTAGE,
        WATTS,
        None = NONE,
        Percentage = PERCENTAGE,
        Power = WATTS
    }
}
