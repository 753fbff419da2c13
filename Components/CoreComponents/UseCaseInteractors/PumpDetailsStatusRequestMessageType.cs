namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Only one request kind exists.
    /// </summary>
    public enum PumpDetailsStatusRequestMessageType
    {
        /// <summary>
        /// Do a read on the params to display on the pump details window's status bar
        /// </summary>
        READ
    }
}
