/*
 * Binds seven status gauges, each with a visibility, label and value as strings, an update
 * interval as ushort, and a maximum range and limit as int, plus visibility strings for the small
 * and medium gauge groups.
 */
namespace InterfaceAdapters.Presenters
{
    public interface IStatusGaugeDisplay
    {
        /// <summary>
        /// Visibility is a string rather than a bool, so the bound view has to read its text; the
        /// same holds for the small and medium group settings.
        /// </summary>
        string Gauge1Visibility { get; set; }

        string Gauge2Visibility { get; set; }

        string Gauge3Visibility { get; set; }

        string Gauge4Visibility { get; set; }

        string Gauge5Visibility { get; set; }

        string Gauge6Visibility { get; set; }

        string Gauge7Visibility { get; set; }

        string SmallGaugesVisibility { get; set; }

        string MediumGaugesVisibility { get; set; }

        string Gauge1Label { get; set; }

        string Gauge2Label { get; set; }

        string Gauge3Label { get; set; }

        string Gauge4Label { get; set; }

        string Gauge5Label { get; set; }

        string Gauge6Label { get; set; }

        string Gauge7Label { get; set; }

        string Gauge1Value { get; set; }

        string Gauge2Value { get; set; }

        string Gauge3Value { get; set; }

        string Gauge4Value { get; set; }

        string Gauge5Value { get; set; }

        string Gauge6Value { get; set; }

        string Gauge7Value { get; set; }

        /// <summary>
        /// As a ushort, each interval ranges from 0 to 65535.
        /// </summary>
        ushort Gauge1Interval { get; set; }

        ushort Gauge2Interval { get; set; }

        ushort Gauge3Interval { get; set; }

        ushort Gauge4Interval { get; set; }

        ushort Gauge5Interval { get; set; }

        ushort Gauge6Interval { get; set; }

        ushort Gauge7Interval { get; set; }

        /// <summary>
        /// Max range and limit are separate ints, so nothing here keeps a limit within its gauge's
        /// range.
        /// </summary>
        int Gauge1MaxRange { get; set; }

        int Gauge2MaxRange { get; set; }

        int Gauge3MaxRange { get; set; }

        int Gauge4MaxRange { get; set; }

        int Gauge5MaxRange { get; set; }

        int Gauge6MaxRange { get; set; }

        int Gauge7MaxRange { get; set; }

        int Gauge1Limit { get; set; }

        int Gauge2Limit { get; set; }

        int Gauge3Limit { get; set; }

        int Gauge4Limit { get; set; }

        int Gauge5Limit { get; set; }

        int Gauge6Limit { get; set; }

        int Gauge7Limit { get; set; }
    }
}
