using MaterialDesignThemes.Wpf;

namespace InterfaceAdapters.Presenters
{
    /// <summary>
    /// One row of the alert list. Rows are told apart by AlertId, which is the alert's title.
    /// Of the three flags given, only the first (CurrentAlert) is read; inactive rows are filtered
    /// out by it.
    /// </summary>
    public class AlertsDisplayData
    {
        public AlertsDisplayData(string title, string alertType, string time, string meaning, string action, bool currentAlert, bool secondFlag, bool thirdFlag)
        {
            AlertId = title;
            Title = title;
            AlertType = alertType;
            Time = time;
            Meaning = meaning;
            Action = action;
            CurrentAlert = currentAlert;
        }

        public string AlertId { get; private set; }
        public string Title { get; set; }
        public string AlertType { get; set; }
        public string Time { get; set; }
        public string Meaning { get; set; }
        public string Action { get; set; }
        public bool CurrentAlert { get; set; }
        public PackIconKind AlertTypeIcon { get; set; }
        public string AlertTypeIconColor { get; set; }
    }
}
