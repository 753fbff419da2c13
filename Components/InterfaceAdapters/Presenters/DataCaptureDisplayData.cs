using System;
using System.ComponentModel;
using DeviceDataModel;

namespace InterfaceAdapters.Presenters
{
    /// <summary>
    /// A parameter offered for data capture: whether it is logged and charted, and how often.
    /// CanEdit starts true; items that cannot be charted have it cleared.
    /// </summary>
    public class DataCaptureDisplayData : IDataCaptureSelectedParameter, INotifyPropertyChanged
    {
        private bool _log;
        private bool _chart;
        private bool _canEdit = true;
        private TimeSpan _interval;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; set; }

        public string Parameter { get; set; }

        public bool Log
        {
            get { return _log; }
            set { _log = value; OnPropertyChanged("Log"); }
        }

        public bool Chart
        {
            get { return _chart; }
            set { _chart = value; OnPropertyChanged("Chart"); }
        }

        public bool CanEdit
        {
            get { return _canEdit; }
            set { _canEdit = value; OnPropertyChanged("CanEdit"); }
        }

        public TimeSpan Interval
        {
            get { return _interval; }
            set { _interval = value; OnPropertyChanged("Interval"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
