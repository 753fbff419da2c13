/*
 * Lists unit and custom conversions for parameter values; the first members, NONE and
 * NOT_SPECIFIED, are each enum's default.
 */
namespace InterfaceAdapters.OperationalHistory
{
    public enum TypeConversion
    {
        NONE,
        PERCENTAGE,
        CELCIUS,
        WATTS
    }

    public enum CustomConversionType
    {
        NOT_SPECIFIED,
        STRING,
        SECONDS_TO_DAYS_AND_TIME,
    }
}
