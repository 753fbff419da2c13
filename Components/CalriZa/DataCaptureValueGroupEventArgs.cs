using System;
using System.Collections.Generic;

namespace CalriZa
{
    /// <summary>
    /// Event data for one data capture sample, stamped with the local time at construction rather
    /// than when the pump produced the values.
    /// </summary>
    public class DataCaptureValueGroupEventArgs : EventArgs
    {
        /// <summary>
        /// Create a new DataCaptureValueGroup, with a
        /// timestamp of this moment in time
        /// </summary>
        public DataCaptureValueGroupEventArgs()
        {
            // DateTime.Now is local time, so timestamps can jump at daylight saving changes.
            this.TimeStamp = DateTime.Now;
        }
        /// <summary>
        /// The timestamp when this Datacapture sample was
        /// received.  This is actually the timestamp when
        /// the e.args were created.
        /// </summary>
        public DateTime TimeStamp { get; private set; }
        /// <summary>
        /// The data capture parameters of this sample,
        /// keyed by parameter name.
        /// </summary>
        public IDictionary<string, object> DataCaptureParameters { get; set; }
    }
}
