using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using InterfaceAdapters.UserAccess;

namespace InterfaceAdapters.Presenters
{
    /// <summary>
    /// One row of a parameter table (user configuration, operational history): its index, title,
    /// value, the values it may take and who may change it.
    /// </summary>
    public class ParameterDisplayData : INotifyPropertyChanged
    {
        private int _index;
        private string _item;
        private string _value;
        private string _selectedValue;
        private string _hoursValue;
        private string _minutesValue;
        private string _secondsValue;
        private string _units;
        private bool _editable;
        private bool _updated;

        /// <summary>
        /// A row built from a value alone is a value to write, so it is marked Updated.
        /// </summary>
        public ParameterDisplayData(int index, string item, string value)
        {
            _index = index;
            _item = item;
            _value = value;
            _updated = true;
            ValueRange = new List<string>();
        }

        public ParameterDisplayData(int index, string item, string value, IEnumerable<string> valueRange, UserAccessSpecifier access, bool editable)
        {
            _index = index;
            _item = item;
            _value = value;
            _editable = editable;
            ValueRange = valueRange == null ? new List<string>() : new List<string>(valueRange);
            Access = access;
        }

        /// <summary>
        /// History rows: the first element of value is shown, with the units given.
        /// </summary>
        public ParameterDisplayData(int index, string item, string[] value, string units, IEnumerable<string> valueRange, UserAccessSpecifier access, bool editable)
            : this(index, item, value?.FirstOrDefault(), valueRange, access, editable)
        {
            _units = units;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Index
        {
            get { return _index; }
            set { _index = value; OnPropertyChanged("Index"); }
        }

        public string Item
        {
            get { return _item; }
            set { _item = value; OnPropertyChanged("Item"); }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; OnPropertyChanged("Value"); }
        }

        /// <summary>
        /// The value chosen in the view; null until one is chosen.
        /// </summary>
        public string SelectedValue
        {
            get { return _selectedValue; }
            set { _selectedValue = value; OnPropertyChanged("SelectedValue"); }
        }

        public string HoursValue
        {
            get { return _hoursValue; }
            set { _hoursValue = value; OnPropertyChanged("HoursValue"); }
        }

        public string MinutesValue
        {
            get { return _minutesValue; }
            set { _minutesValue = value; OnPropertyChanged("MinutesValue"); }
        }

        public string SecondsValue
        {
            get { return _secondsValue; }
            set { _secondsValue = value; OnPropertyChanged("SecondsValue"); }
        }

        public string Units
        {
            get { return _units; }
            set { _units = value; OnPropertyChanged("Units"); }
        }

        public bool Editable
        {
            get { return _editable; }
            set { _editable = value; OnPropertyChanged("Editable"); }
        }

        /// <summary>
        /// Only rows marked Updated are written to the pump.
        /// </summary>
        public bool Updated
        {
            get { return _updated; }
            set { _updated = value; OnPropertyChanged("Updated"); }
        }

        public List<string> ValueRange { get; set; }

        public UserAccessSpecifier Access { get; set; }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
