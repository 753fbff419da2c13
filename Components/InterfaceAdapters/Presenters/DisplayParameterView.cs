using System.ComponentModel;

namespace InterfaceAdapters.Presenters
{
    /// <summary>
    /// A parameter offered in the full list of the parameter view, not yet shown in the grid.
    /// </summary>
    public class DisplayParameterView : INotifyPropertyChanged
    {
        private bool _selected;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }

        public string Address { get; set; }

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
