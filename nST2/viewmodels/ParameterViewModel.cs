/*
 * Keeps two parameter grids: a full list (top) the user picks from and a chosen list (bottom)
 * whose values are read from the device. Adding and removing are done by the parameter adapter,
 * which is handed this view model and edits its collections; afterwards the add, remove and
 * refresh button flags are recomputed from the collection counts. Both active-device notifications
 * and access-level changes call ShowGrid, which sets DisableGrid from the feature access
 * configuration for the current user and device; for developer-level users the adapter also
 * rebuilds the grid. The top grid is shown through a collection view filtered by FilterText, and a
 * small delegate-based command class backs the add and remove buttons.
 */
using Access;
using Caliburn.Micro;
using ConfigurationSettings;
using ConfigurationSettingsInterfaces;
using ConnectionManagerInterfaces;
using DeviceDataModel;
using DeviceDataModel.Profile;
using InterfaceAdapters;
using InterfaceAdapters.ParameterDisplay;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.UserAccess;
using nST2.Resources;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using static InterfaceAdapters.UserAccess.AccessLevels;

namespace nST2.viewmodels
{
    public class ParameterViewModel : Screen, IParameterViewModel, IParameterPresenter
    {   
        /// <summary>
        /// Supplies the current user level; its AccessLevelChanged event is subscribed in the
        /// constructor and drives OnAccessLevelChanged.
        /// </summary>
        private IAccessControl _accessControl;
        private IFeatureAccessLevelReader _featureAccess;
        /// <summary>
        /// Operations returned for the parameter view feature. ShowGrid replaces this list whenever
        /// a device is active and reads the entry titled ParamViewEnable to set DisableGrid.
        /// </summary>
        private List<Operations> _enableOperationControls;

        /// <summary>
        /// Backing flags for the two select-all checkboxes; setting either through its property
        /// rewrites the Selected flag of every row in the matching collection.
        /// </summary>
        private bool _selectAllParamsInView;
        private bool _selectAllParamsInList;

        /// <summary>
        /// Static, so one lock is shared by every instance. It is passed to
        /// EnableCollectionSynchronization for both collections, letting WPF bindings follow
        /// changes made on other threads while this lock is held.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// AddParam, RemoveParam and OnAccessLevelChanged recompute these button flags after each
        /// change to the grids.
        /// </summary>
        private bool _addEnabled;
        private bool _removeEnabled;

        private string _filterText;

        //Collection of parameters in bottom grid
        ObservableCollection<DisplayParameter> _parameterSet;

        //Collection of parameters in top grid
        ObservableCollection<DisplayParameterView> _fullParameterSet;

        private DisplayParameter _selectedParameter;

        private bool _refreshEnabled;

        private bool _disableGrid;

        private IParameterAdapter _parameterAdapter;
        private IDeviceConnectionBroker _connectionBroker;
        private SystemLogger.ISystemLogWrapper _logger;
        private DeviceData _activeDevice;

        /// <summary>
        /// Our application configuration settings
        /// </summary>
        private IAppSettingsConfig SettingsConfig { get; set; }

        /// <summary>
        /// Default collection view over FullParameterSet with FilterParameter as its filter. It is
        /// re-evaluated whenever FilterText is set.
        /// </summary>
        public ICollectionView ParameterView { get; private set; }

        public ObservableCollection<DisplayParameter> ParameterSet
        {
            get { return _parameterSet; }
            set
            {
                _parameterSet = value;
            }
        }

        public ObservableCollection<DisplayParameterView> FullParameterSet
        {
            get { return _fullParameterSet; }
            // Replacing the top collection also derives AddEnabled: an empty list turns Add off
            // and a non-empty one turns it on.
            set
            {
                _fullParameterSet = value;
                if (FullParameterSet.Count == 0)
                {
                    AddEnabled = false;
                }
                else
                {
                    AddEnabled = true;
                }
                NotifyOfPropertyChange(() => AddEnabled);
                NotifyOfPropertyChange(() => FullParameterSet);
            }
        }

        /// <summary>
        /// Gets or sets the selected parameter in the parameter collection.
        /// </summary>
        public DisplayParameter SelectedParam
        {
            get
            {
                return _selectedParameter;
            }
            set
            {
                // Raises a change notification for RemoveEnabled as well, so bindings re-read that
                // flag, though its value is not changed here.
                _selectedParameter = value;
                NotifyOfPropertyChange(() => RemoveEnabled);
                NotifyOfPropertyChange(() => SelectedParam);
            }
        }

        /// <summary>
        /// Select/Unselect all the parameters in the displayed datagrid
        /// </summary>
        public bool SelectAllParamsInView
        {
            get { return _selectAllParamsInView; }
            set
            {
                _selectAllParamsInView = value;
                // True marks every row in the bottom grid as Selected and false clears every row;
                // the collection itself is not replaced.
                if (_selectAllParamsInView)
                {
                    ParameterSet.ForEach(x =>
                    {
                        x.Selected = true;
                    });
                }
                else
                {
                    ParameterSet.ForEach(x =>
                    {
                        x.Selected = false;
                    });
                }
                NotifyOfPropertyChange(() => SelectAllParamsInView);
                NotifyOfPropertyChange(() => ParameterSet);
            }
        }

        /// <summary>
        /// Select/Unselect all the parameters in the parameters collection
        /// </summary>
        public bool SelectAllParamsInList
        {
            get { return _selectAllParamsInList; }
            set
            {
                _selectAllParamsInList = value;
                // Same as SelectAllParamsInView, applied to every row of the top grid.
                if (_selectAllParamsInList)
                {
                    FullParameterSet.ForEach(x =>
                    {
                        x.Selected = true;
                    });
                }
                else
                {
                    FullParameterSet.ForEach(x =>
                    {
                        x.Selected = false;
                    });
                }
                NotifyOfPropertyChange(() => SelectAllParamsInList);
                NotifyOfPropertyChange(() => FullParameterSet);
            }
        }

        /// <summary>
        /// Gets or sets the value of refresh button
        /// </summary>
        public bool RefreshEnabled
        {
            get { return _refreshEnabled; }
            set
            {
                _refreshEnabled = value;
                NotifyOfPropertyChange(() => RefreshEnabled);
            }
        }

        /// <summary>
        /// Gets or sets the value of add button
        /// </summary>
        public bool AddEnabled
        {
            get { return _addEnabled; }
            set
            {
                _addEnabled = value;
                NotifyOfPropertyChange(() => AddEnabled);
            }
        }

        /// <summary>
        /// Gets or sets the value of remove button
        /// </summary>
        public bool RemoveEnabled
        {
            get { return _removeEnabled; }
            set
            {
                _removeEnabled = value;
                NotifyOfPropertyChange(() => RemoveEnabled);
            }
        }

        /// <summary>
        /// Gets or sets the value of DisableGrid
        /// </summary>
        public bool DisableGrid
        {
            get { return _disableGrid; }
            set
            {
                _disableGrid = value;
                NotifyOfPropertyChange(() => DisableGrid);
            }
        }

        /// <summary>
        /// Gets or sets the value of AddParameters command
        /// </summary>
        public ICommand AddParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of RemoveParameter command
        /// </summary>
        public ICommand RemoveParameter
        {
            get;
            set;
        }

        public ParameterViewModel(IAppSettingsConfig settingsConfig, IParameterAdapter parameterAdapter, IAccessControl accessControl, IDeviceConnectionBroker connectionBroker, IFeatureAccessLevelReader featureAccess, SystemLogger.ISystemLogWrapper logger)
        {
            _parameterAdapter = parameterAdapter;
            SettingsConfig = settingsConfig;
            ParameterSet = new ObservableCollection<DisplayParameter>();
            // Goes through the property setter, so AddEnabled becomes false for this empty
            // collection; it is set back to true a few steps below.
            FullParameterSet = new ObservableCollection<DisplayParameterView>();
            // Synchronization is enabled on these exact collection instances, so the collections
            // must exist first.
            BindingOperations.EnableCollectionSynchronization(ParameterSet, _lock);
            BindingOperations.EnableCollectionSynchronization(FullParameterSet, _lock);
            AddParameter = new SimpleCommand { ExecuteDelegate = x => AddParam(x) };
            RemoveParameter = new SimpleCommand { ExecuteDelegate = x => RemoveParam(x) };
            // The view is created for the current FullParameterSet instance; it keeps referring to
            // that instance even if the property is later assigned a different collection.
            ParameterView = CollectionViewSource.GetDefaultView(FullParameterSet);
            ParameterView.Filter = FilterParameter;
            AddEnabled = true;

            _parameterAdapter.RegisterPresenter(this);

            
            _featureAccess = featureAccess;
            _logger = logger;
            _accessControl = accessControl;
            _accessControl.AccessLevelChanged += OnAccessLevelChanged;
            _connectionBroker = connectionBroker;
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
            _enableOperationControls = new List<Operations>();
        }

        /// <summary>
        /// Stores the new device, which is null on disconnect, and recomputes grid access.
        /// Developer-level users also get the grid rebuilt by the adapter.
        /// </summary>
        private void DeviceChangedHandler(DeviceData deviceData)
        {
            _activeDevice = deviceData;
            ShowGrid();
            // extra safety for new profiles being loaded with new/changed names
            if (AccessLevels.CheckUserLevelDeveloper(_accessControl.Current.Name))
            {
                _parameterAdapter.InitGrid(); // fresh plug
            }
        }

        /// <summary>
        /// Shows the grid after setting the access level according to user selected access level
        /// </summary>
        private void ShowGrid()
        {
            try
            {

                if (_activeDevice != null)
                {
                    //Get the access level from access level feature configuration
                    _enableOperationControls = _featureAccess.GetFeatureAccessLevelForPumps(ResourceStrings.ParameterViewFeature, _accessControl.Current.Name, _activeDevice.DeviceFamily, _activeDevice.DeviceVariant);

                    // If no operation has this title, FirstOrDefault yields null and reading Value
                    // throws; the catch below logs it and DisableGrid keeps its previous value.
                    DisableGrid = _enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.ParamViewEnable)).Value;
                }
                else
                {
                    // With no device connected both grids are emptied.
                    ParameterSet.Clear();
                    FullParameterSet.Clear();
                    //Bottom grid is disabled by default.
                    DisableGrid = false;
                }
            }

            catch (Exception e)
            {
                _logger.Error(ResourceStrings.ParameterViewShowGridError + e.ToString());
            }
        }

        /// <summary>
        /// Grid access is recomputed first. Developer users get the grid rebuilt; any other level
        /// has both grids emptied and the buttons reset to Add on, Remove and Refresh off.
        /// </summary>
        private void OnAccessLevelChanged(object sender, AccessLevelChangedEventArgs e)
        {
            ShowGrid();
            if (AccessLevels.CheckUserLevelDeveloper(_accessControl.Current.Name))
            {
                _parameterAdapter.InitGrid();
            }
            else
            {
                ParameterSet.Clear();
                FullParameterSet.Clear();
                DisableGrid = false;
                RemoveEnabled = false;
                RefreshEnabled = false;
                AddEnabled = true;
            }
        }

        /// <summary>
        /// Reads the current values of the parameters in the bottom grid
        /// </summary>
        public void RefreshView()
        {
            // Hands the bottom-grid collection to the adapter, which reads the current value of
            // each parameter in it.
            _parameterAdapter.ReadParamValue(ParameterSet);
        }

        /// <summary>
        /// Add the selected parameters to the bottom grid 
        /// </summary>
        /// <param name="parameter">The object selected in the top grid.</param>
        public void AddParam(object parameter)
        {
            // Without an active device the command does nothing, including leaving the button
            // flags unchanged.
            if(_activeDevice != null)
            {
                // The adapter moves the selected rows itself, so the counts checked below already
                // reflect the move.
                _parameterAdapter.AddParametersToView(this);

                // An empty top list means everything has been added, so only Remove stays useful.
                if (FullParameterSet.Count == 0)
                {
                    AddEnabled = false;
                    RemoveEnabled = true;
                }

                if (ParameterSet.Count != 0)
                {
                    RemoveEnabled = true;
                }
                var parameterList = new List<string>();
                foreach (DisplayParameter displayParameter in ParameterSet)
                {
                    var identifier = string.Empty;

                    try
                    {
                        // Looks up the configured identifier whose display name matches. First
                        // throws when there is no match, and the catch then uses the display name
                        // as is; for example, a name absent from the configuration is kept
                        // unchanged.
                        identifier = SettingsConfig.DeviceParameterConfig.DeviceParameters.First(
                            x => x.DisplayName == displayParameter.Name).Identifier;
                    }
                    catch
                    {
                        identifier = displayParameter.Name;
                    }

                    parameterList.Add(identifier);
                }

                // Resetting the select-all flag unticks every row in the top grid. Refresh is
                // enabled because the bottom grid can now be read.
                SelectAllParamsInList = false;
                RefreshEnabled = true;
            }

        }
        
        /// <summary>
        /// Remove the selected parameters from the bottom grid
        /// </summary>
        /// <param name="parameter">The object selected in the bottom grid</param>
        public void RemoveParam(object parameter)
        {
            // The adapter removes the selected rows from the bottom grid and updates the
            // collections itself.
            _parameterAdapter.RemoveParametersFromView(this);

            if (ParameterSet.Count == 0)
            {
                AddEnabled = true;
                RemoveEnabled = false;
            }
            if (FullParameterSet.Count != 0)
            {
                AddEnabled = true;
            }
            // Unticks every row left in the bottom grid. Refresh is switched off after any
            // removal, even when rows remain.
            SelectAllParamsInView = false;
            RefreshEnabled = false;
        }

        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                // Set raises the change notification for FilterText; refreshing the view then
                // re-runs FilterParameter for each row.
                Set(ref _filterText, value, "FilterText");
                ParameterView.Refresh();
            }
        }

        /// <summary>
        /// Returns true to keep a row visible. Items that are not DisplayParameterView are always
        /// kept.
        /// </summary>
        private bool FilterParameter(object obj)
        {
            
            //Guard
            if (!(obj is DisplayParameterView parameter))
                return true;

            // Match search filter
            return !IsFilteredBySearch(parameter);
        }

        /// <summary>
        /// True means the row is hidden. A blank filter hides nothing; otherwise a row is hidden
        /// when its Name does not contain the text, ignoring case. For example, the filter "temp"
        /// keeps "Motor Temp" and hides "Speed".
        /// </summary>
        private bool IsFilteredBySearch(DisplayParameterView parameter) 
        {
            if (String.IsNullOrWhiteSpace(FilterText))
                return false;

            // name contains search
            return parameter.Name.IndexOf(FilterText, StringComparison.OrdinalIgnoreCase) < 0;
        }

        public void ClearFilter()
        {
            // An empty string counts as blank, so every row becomes visible again.
            FilterText = String.Empty;
        }
    }

    /// <summary>
    /// ICommand that forwards CanExecute and Execute to settable delegates.
    /// </summary>
    public class SimpleCommand : ICommand
    {
        public Predicate<object> CanExecuteDelegate { get; set; }
        public Action<object> ExecuteDelegate { get; set; }

        public bool CanExecute(object parameter)
        {
            // With no predicate set the command can always run.
            if (CanExecuteDelegate != null)
                return CanExecuteDelegate(parameter);
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            // Subscriptions are forwarded to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute on its own triggers rather than on an explicit raise.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            // A null ExecuteDelegate makes Execute a no-op.
            ExecuteDelegate?.Invoke(parameter);
        }
    }
}
