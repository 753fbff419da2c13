namespace DeviceDataModel.History
{
    /// <summary>
    /// Holds the operational history from the pump, including number of cycles
    /// and running hours etc.
    /// </summary>
    public sealed class PumpOperationalHistory
    {
        /// <summary>
        /// Gets or sets the run seconds.
        /// </summary>
        /// <value>The run seconds.</value>
        public uint RunSeconds { get; set; }

        /// <summary>
        /// Gets or sets the start stop cycles.
        /// </summary>
        /// <value>The start stop cycles.</value>
        public ushort StartStopCycles { get; set; }

        /// <summary>
        /// Gets or sets the start stop cycles remaining.
        /// </summary>
        /// <value>The start stop cycles remaining.</value>
        public ushort StartStopCyclesRemaining { get; set; }

        /// <summary>
        /// Gets or sets the run time remaining.
        /// </summary>
        /// <value>The run time remaining.</value>
        public uint RunSecondsRemaining { get; set; }

        /// <summary>
        /// Gets or sets the time since maj svc.
        /// </summary>
        /// <value>The time since maj svc.</value>
        public uint RunSecondsSinceLastMajorService { get; set; }

        /// <summary>
        /// Gets or sets the time until maj svc.
        /// </summary>
        /// <value>The time until maj svc.</value>
        public uint RunSecondsToNextMajorService { get; set; }

        /// <summary>
        /// Gets or sets the time since min svc.
        /// </summary>
        /// <value>The time since min svc.</value>
        public uint RunSecondsSinceLastMinorService { get; set; }

        /// <summary>
        /// Gets or sets the time until min svc.
        /// </summary>
        /// <value>The time until min svc.</value>
        public uint RunSecondsToNextMinorService { get; set; }

    }
}
