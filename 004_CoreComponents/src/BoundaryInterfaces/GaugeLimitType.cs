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
        LIMIT_REFERENCE
    }
}
