using System;

namespace DeviceDataModel
{
    /// <summary>
    /// Settings for one captured parameter: whether it is logged, how often, and whether it is
    /// charted.
    /// </summary>
    public interface IDataCaptureSelectedParameter
    {
        bool Log { get; set; }

        string Title { get; set; }

        string Parameter { get; set; }

        TimeSpan Interval { get; set; }

        /// <summary>
        /// Whether to add the parameter to the trend chart.
        /// </summary>
        bool Chart { get; set; }

        bool CanEdit { get; set; }
    }
}
