/*
 * Lists the device parameters from the settings configuration and, when the AddParameter command
 * runs, moves the selected one into the parameter view's set. The constructor stores the settings
 * and the parameter view, then fills the full list through InitGrid. Action looks up the selection
 * by identifier and adds either a copy carrying the display name or the selected entry itself. It
 * then removes that entry from the full list.
 */
using Caliburn.Micro;
using ConfigurationSettingsInterfaces;
using DeviceDataModel.Profile;
using InterfaceAdapters.Presenters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace nST2.viewmodels
{
    public class SelectParameterListViewModel: Conductor<object>, ISelectParameterListViewModel
    {
        private IParameterViewModel _parameterView;
        private ObservableCollection<DisplayParameter> _fullParameterSet;
        private DisplayParameter _selectedParameter;
        private IAppSettingsConfig SettingsConfig { get; set; }

        public ObservableCollection<DisplayParameter> FullParameterSet
        {
            get => _fullParameterSet;
            set
            {
                _fullParameterSet = value;
                NotifyOfPropertyChange(() => FullParameterSet);
            }
        }

        public SelectParameterListViewModel(IAppSettingsConfig settingsConfig, IParameterViewModel parameterView)
        {
            AddParameter = new SimpleCommand { ExecuteDelegate = Action };
            SettingsConfig = settingsConfig;
            _parameterView = parameterView;
            // Must run after SettingsConfig is assigned, because it reads the device parameters
            // from it.
            InitGrid();
        }
        private void InitGrid()
        {
            FullParameterSet = new ObservableCollection<DisplayParameter>();

            foreach (DeviceParameterProfile device in SettingsConfig.DeviceParameterConfig.DeviceParameters)
            {
                // Each entry shows the register as four upper-case hex digits, e.g. register 26
                // gives "0x001A", and uses the identifier as its name.
                FullParameterSet.Add(new DisplayParameter 
                { 
                    Address = "0x" + device.Register.ToString("X4"),
                    Name = device.Identifier
                });
            }
        }
        public DisplayParameter SelectedParam
        {
            get => _selectedParameter;
            set
            {
                _selectedParameter = value;
                NotifyOfPropertyChange(() => SelectedParam);
            }
        }
        public ICommand AddParameter { get; set; }
        public void Action(object parameter)
        {
            // With nothing selected the command leaves both collections unchanged.
            if (SelectedParam == null)
            {
                return;
            }

            // Name holds the identifier set in InitGrid, so the lookup matches on Identifier; the
            // first match wins, and no match gives null.
            DeviceParameterProfile device = SettingsConfig.DeviceParameterConfig.DeviceParameters.FirstOrDefault(x => x.Identifier == SelectedParam.Name);
            if (device?.DisplayName != null)
            {
                // This copy writes the register in decimal, e.g. register 26 gives "26".
                DisplayParameter display = new DisplayParameter
                {
                    Address = device.Register.ToString(),
                    Name = device.DisplayName
                };

                _parameterView.ParameterSet.Add(display);
            }
            else
            {
                // Used when no profile matches or the profile has no display name.
                _parameterView.ParameterSet.Add(SelectedParam);
            }

            // Removing the entry means it can't be picked from the list a second time.
            FullParameterSet.Remove(SelectedParam);

            List<string> displayCollection = new List<string>();
            foreach (DisplayParameter item in _parameterView.ParameterSet)
            {
                string identifier = "";
                try
                {
                    identifier = SettingsConfig.DeviceParameterConfig.DeviceParameters.First(x => x.DisplayName == item.Name).Identifier;
                }
                catch
                {
                    identifier = item.Name;
                }

                displayCollection.Add(identifier);
            }
        }
    }
}
