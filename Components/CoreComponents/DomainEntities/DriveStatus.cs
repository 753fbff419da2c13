namespace CoreComponents.DomainEntities
{
    /// <summary>
    /// Drive state values. Stopped is 0xFF, which has every one of the lower bits set, so a bitwise
    /// test for any single state also matches Stopped.
    /// </summary>
    public enum DriveStatus
    {
        /// <summary>
        /// No status bits set
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// Pump stopped (11111111)
        /// </summary>
        Stopped = 0xFF,

        /// <summary>
        /// Pump decelerating (00000001)
        /// </summary>
        Decelerating = 0x01,

        /// <summary>
        /// Pump accelerating (00000010)
        /// </summary>
        Accelerating = 0x02,

        /// <summary>
        /// Pump in standby (00000100)
        /// </summary>
        Standby = 0x04,

        /// <summary>
        /// Pump running at normal speed (00001000)
        /// </summary>
        Normal = 0x08,

        /// <summary>
        /// Pump running above ramp speed (00010000)
        /// </summary>
        AboveRampSpeed = 0x10,

        /// <summary>
        /// Pump running above overload speed (00100000)
        /// </summary>
        AboveOverloadSpeed = 0x20
    }
}
