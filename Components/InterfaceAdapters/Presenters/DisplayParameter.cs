using System.ComponentModel;

namespace InterfaceAdapters.Presenters
{
    /// <summary>
    /// A parameter shown in the parameter view grid: its name, its register address as "0x" and
    /// four hex digits, the value last read and whether it is ticked.
    /// </summary>
    public class DisplayParameter : INotifyPropertyChanged
    {
        private string _value;
        private bool _selected;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }

        public string Address { get; set; }

        public string Value
        {
            get { return _value; }
            set { _value = value; OnPropertyChanged("Value"); }
        }

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; OnPropertyChanged("Selected"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
