/*
 * Exposes a DriveStatus flag value, fixed at construction, as one bool per status bit plus its
 * text form and the raw value. Nothing changes the value after the constructor, so every property
 * reads the same state.
 */
namespace CoreComponents.DomainEntities
{
    /// <summary>
    /// Wraps DriveStatus flags. Each property tests one bit, so several can be true at once.
    /// </summary>
    public class PumpStatusData
    {
        private DriveStatus _rawStatusData;

        public bool Stopped
        {
            // A mask result other than None means the bit is set; the later getters follow the
            // same pattern.
            get { return (_rawStatusData & DriveStatus.Stopped) != DriveStatus.None; }
        }

        public bool Decelerating
        {
            get { return (_rawStatusData & DriveStatus.Decelerating) != DriveStatus.None; }
        }

        public bool Accelerating
        {
            // Unlike the other flags, this reports false when the raw value is exactly Stopped,
            // then tests the Accelerating bit.
            get { return _rawStatusData != DriveStatus.Stopped && (_rawStatusData & DriveStatus.Accelerating) != DriveStatus.None; }
        }

        public bool Standby
        {
            get { return (_rawStatusData & DriveStatus.Standby) != DriveStatus.None; }
        }

        public bool Normal
        {
            get { return (_rawStatusData & DriveStatus.Normal) != DriveStatus.None; }
        }

        public bool AboveRampSpeed
        {
            get { return (_rawStatusData & DriveStatus.AboveRampSpeed) != DriveStatus.None; }
        }

        public bool AboveOverloadSpeed
        {
            get
            {
                return (_rawStatusData & DriveStatus.AboveOverloadSpeed) != DriveStatus.None;
            }
        }

        public string PumpStatusDescription
        {
            // The flags enum's ToString, which lists the set flags separated by commas.
            get { return _rawStatusData.ToString(); }
        }

        public PumpStatusData(DriveStatus statusFlags)
        {
            _rawStatusData = statusFlags;
        }

        /// <summary>
        /// Returns the raw flags unchanged, for callers that need combinations the bool properties
        /// do not cover.
        /// </summary>
        public DriveStatus StatusData
        {
            get { return _rawStatusData; }
        }
    }
}
