namespace DeviceDataModel.FaultLog
{
    public sealed class InverterLogEntry
    {
        public InverterLogEntry()
        {
        }

        /// <summary>
        /// The eight words are one row of the fault log. Four consecutive rows make up one record
        /// for the parser.
        /// </summary>
        public InverterLogEntry(int LogID, ushort Entry1, ushort Entry2, ushort Entry3, ushort Entry4, ushort Entry5, ushort Entry6, ushort Entry7, ushort Entry8)
        {
            this.LogID = LogID;
            this.Entry1 = Entry1;
            this.Entry2 = Entry2;
            this.Entry3 = Entry3;
            this.Entry4 = Entry4;
            this.Entry5 = Entry5;
            this.Entry6 = Entry6;
            this.Entry7 = Entry7;
            this.Entry8 = Entry8;
        }

        /// <summary>
        /// Gets or sets the log ID.
        /// </summary>
        public int LogID { get; set; }

        /// <summary>
        /// Gets or sets entry 1.
        /// </summary>
        public ushort Entry1 { get; set; }

        /// <summary>
        /// Gets or sets entry 2.
        /// </summary>
        public ushort Entry2 { get; set; }

        /// <summary>
        /// Gets or sets entry 3.
        /// </summary>
        public ushort Entry3 { get; set; }

        /// <summary>
        /// Gets or sets entry 4.
        /// </summary>
        public ushort Entry4 { get; set; }

        /// <summary>
        /// Gets or sets entry 5.
        /// </summary>
        public ushort Entry5 { get; set; }

        /// <summary>
        /// Gets or sets entry 6.
        /// </summary>
        public ushort Entry6 { get; set; }

        /// <summary>
        /// Gets or sets entry 7.
        /// </summary>
        public ushort Entry7 { get; set; }

        /// <summary>
        /// Gets or sets entry 8.
        /// </summary>
        public ushort Entry8 { get; set; }

        public override string ToString()
        {
            // The doubled braces produce literal { and } around the list of entries.
            return $"InverterLogEntry( LogID = {this.LogID}, Entries = {{ {this.Entry1}, {this.Entry2}, {this.Entry3}, {this.Entry4}, {this.Entry5}, {this.Entry6}, {this.Entry7}, {this.Entry8} }} )";
        }
    }
}
