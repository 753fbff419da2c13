/*
 * Names the four gauge limit kinds; the aliases share values with them, so each alias equals its
 * uppercase counterpart.
 */
namespace CoreComponents.BoundaryInterfaces
{
    /// <summary>
    /// Keys of StatusGaugeParamLimitValues.LimitParamNames.
    /// </summary>
    public enum GaugeLimitType
    {
        LIMIT,
        MIN,
        MAX,
        LIMIT_REFERENCE,
        LimitType = LIMIT,
        Minimum = MIN,
        Maximum = MAX,
        LimitReference = LIMIT_REFERENCE
    }
}
