namespace DeviceDataModel.History
{
    /// <summary>
    /// Holds the operational history from the drive, including number of faults
    /// and running hours etc.
    /// </summary>
    public sealed class DriveOperationalHistory
    {
        /// <summary>
        /// Gets or sets the run seconds.
        /// </summary>
        /// <value>The run seconds.</value>
        public uint RunSeconds { get; set; }

        /// <summary>
        /// Gets or sets the powered seconds.
        /// </summary>
        /// <value>The powered seconds.</value>
        public uint PoweredSeconds { get; set; }

        /// <summary>
        /// Gets or sets the fault total count.
        /// </summary>
        /// <value>The fault total count.</value>
        public ushort FaultTotalCount { get; set; }

        /// <summary>
        /// Gets or sets the fault count.
        /// </summary>
        /// <value>The fault count.</value>
        public ushort FaultCount { get; set; }

        /// <summary>
        /// Gets or sets the life remaining.
        /// </summary>
        /// <value>The life remaining.</value>
        public uint LifeRemainingSeconds { get; set; }

    }
}
