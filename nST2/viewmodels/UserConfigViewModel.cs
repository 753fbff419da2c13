/*
 * Presents a pump's user configuration as an observable list of parameters and lets the user read
 * it from the pump, edit it, write it back, load or save it as a file, and apply defaults. All
 * pump and file work goes through the IUserConfigurationAdapter. The constructor registers this
 * object with the adapter as presenter, and the public presenter methods (UserConfigDataAvailable,
 * AddDataParameterDisplayData, AddDefaultParameterValue, RemoveDisplayParameters) fill
 * ParameterData and DefaultsParamData. Which buttons are enabled comes from a list of Operations
 * fetched for the current access level and active device, and that list is refreshed when either
 * one changes. ParameterData is guarded by a static lock that is registered with WPF collection
 * synchronization, so it can be changed off the UI thread while bound.
 */
using Caliburn.Micro;

using ConfigurationSettings;
using ConfigurationSettingsInterfaces;

using ConnectionManagerInterfaces;

using CoreComponents.DomainEntities; 

using DeviceDataModel;

using InterfaceAdapters.Presenters;
using InterfaceAdapters.UserConfiguration;

using nST2.Resources;

using SystemLogger;

using Unity;

using Common;
using Access;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Threading;
using System.Windows;

namespace nST2.viewmodels
{
    public class UserConfigViewModel : Screen, IUserConfigViewModel, IUserConfigurationDisplay, IDisposable
    {
        /// <summary>
        /// Time WriteConfigToPump waits after a write before it reads the configuration back from
        /// the pump.
        /// </summary>
        private const int TWO_SECONDS_IN_MS = 2000;

        private string _statusText;
        private bool _enablePanel;
        private bool _readEnabled;
        private bool _editEnabled;
        private bool _writeEnabled;
        private bool _fileLoad;
        private bool _fileSave;
        /// <summary>
        /// Permission entries looked up by Title (ReadEnable, EditEnable, WriteEnable,
        /// FileLoadEnable, FileSaveEnable); each Value says whether that operation is allowed.
        /// Starts empty and is replaced when the device or access level changes.
        /// </summary>
        private List<Operations> _enableOperationControls;
        /// <summary>
        /// Default values keyed by parameter name, matched against ParameterDisplayData.Item when
        /// applied.
        /// </summary>
        private IDictionary<string, string> _defaultsParamData;
        private IAccessControl _accessControl;

        /// <summary>
        /// Set from pump status events; CheckVentStatus only inspects vent settings while this is
        /// true.
        /// </summary>
        public bool _isPumpAccelerating;

        private DeviceData _activeDevice;
        private IDeviceConnectionBroker _connectionBroker;
        private IFeatureAccessLevelReader _featureAccess;
        private ISystemLogWrapper _logger;

        /// <summary>
        /// Each source lives only while its operation runs: created at the start, then disposed and
        /// nulled in finally. Dispose cancels whichever one is live.
        /// </summary>
        private CancellationTokenSource _readCancellationTokenSource;
        private CancellationTokenSource _saveCancellationTokenSource;


        /// <summary>
        /// Static, so every instance shares it; the constructor registers it as the synchronization
        /// lock for ParameterData.
        /// </summary>
        private static object _lock = new object();
        private IUserConfigurationAdapter _adapter;

        /// <summary>
        /// Fire-and-forget entry point for the UI; errors are handled inside
        /// ReadConfigFromPumpAsync, so none escape this async void.
        /// </summary>
        public async void ReadConfigFromPump()
        {
            StatusText = string.Empty;
            await ReadConfigFromPumpAsync();

        }

        /// <summary>
        /// Reads the pump configurations
        /// </summary>
        public async Task ReadConfigFromPumpAsync()
        {
            try
            {
                // A fresh source for each read replaces the field, so Dispose cancels only the
                // latest read.
                _readCancellationTokenSource = new CancellationTokenSource();
                // Edit follows the permission list before the read starts; with no permissions
                // loaded it is turned off.
                SetEditEnabledState();
                await Task.Run(() =>
                    {
                        // If Dispose cancels before the body runs, the await throws
                        // OperationCanceledException, which the catch below swallows.
                        _readCancellationTokenSource.Token.ThrowIfCancellationRequested();

                            // ReadConfig returns nothing here; the list changes only through this
                            // class's presenter methods.
                            _adapter?.ReadConfig();
                    }, _readCancellationTokenSource.Token).ConfigureAwait(false);             
            }
            catch (OperationCanceledException)
            {
                //Let this view be gone now. Swallow this...
            }
            catch (Exception ex)
            {
                _logger.Debug("Problem reading config from pump: " + ex);
            }
            finally
            {
                // Nulling after Dispose means a later Dispose() call finds no source to cancel.
                _readCancellationTokenSource?.Dispose();
                _readCancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Gets the pump data from the view and writes to the pump
        /// </summary>
        public async void WriteConfigToPump()
        {
            // Order matters: vent check, button states, lock all parameters, write, wait two
            // seconds, then re-read. If the vent check fails, StatusText already holds the error
            // and nothing is written.
            try
            {
                if (!CheckVentStatus())
                {
                    StatusText = string.Empty;

                    if (IsOperationControlsAccessDataValid)
                    {
                        // Write is inverted and Read mirrors the permission. For example, with
                        // both permitted, after a write WriteEnabled becomes false and ReadEnabled
                        // true.
                        WriteEnabled = !_enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.WriteEnable)).Value;
                        ReadEnabled = _enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.ReadEnable)).Value;
                    }

                    // Parameters go read-only before the write so they cannot be edited while it
                    // runs.
                    ResetParametersEditableState();
                    await WriteConfigToPumpAsync().ConfigureAwait(false);

                    await Task.Delay(TWO_SECONDS_IN_MS).ConfigureAwait(false);
                    await ReadConfigFromPumpAsync().ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                _logger.Debug("Problem writing config to pump: " + ex);
            }
        }

        /// <summary>
        /// Writes the pump parameter data to pump
        /// </summary>
        public async Task WriteConfigToPumpAsync()
        {
            await Task.Run(() => 
            {
                _adapter?.WriteConfig(ParameterData);
            }).ConfigureAwait(false); 
        }

        /// <summary>
        /// Returns true when a vent setting was changed that may not change while the pump is
        /// accelerating. Option 1 or 2 counts only if its new SelectedValue is permanently enabled
        /// or disabled and differs from the pump's Value. Vent types 1 and 2 count for any change,
        /// and are checked only when option 2 exists. Later errors overwrite StatusText: if option
        /// 1 and type 2 both changed, VentType2Error is shown. An exception is logged, and whatever
        /// flag was already set is returned.
        /// </summary>
        public bool CheckVentStatus()
        {
            bool isVentError = false;
            try
            {
                // detection only needs to work if the pump is executing a set running or starting command...
                // true for both permanently enabling AND for basic enable commands...
                if (_isPumpAccelerating)
                {
                    // The Any check means a pump without vent option 1 skips this part.
                    if (ParameterData.Any(x => x.Item == ResourceStrings.ParamVentOption1))
                    {
                        var option1 = ParameterData.First(x => x.Item == ResourceStrings.ParamVentOption1);
                        if ((option1.SelectedValue == ResourceStrings.VentPermanentlyEnabled) || (option1.SelectedValue == ResourceStrings.VentPermanentlyDisabled))
                        {
                            if (option1.SelectedValue != option1.Value)
                            {
                                StatusText = ResourceStrings.VentOption1Error;
                                isVentError = true;
                            }
                        }
                    }

                    if (ParameterData.Any(x => x.Item == ResourceStrings.ParamVentOption2))
                    {
                        var option2 = ParameterData.First(x => x.Item == ResourceStrings.ParamVentOption2);
                        if ((option2.SelectedValue == ResourceStrings.VentPermanentlyEnabled) || (option2.SelectedValue == ResourceStrings.VentPermanentlyDisabled))
                        {
                            if (option2.SelectedValue != option2.Value)
                            {
                                StatusText = ResourceStrings.VentOption2Error;
                                isVentError = true;
                            }
                        }

                        // Vent type checks sit inside the option 2 branch, so pumps without option
                        // 2 never check them.
                        var ventTypeOption1 = ParameterData?.First(x => x.Item == ResourceStrings.ParamVentType1);

                        if (ventTypeOption1.SelectedValue != ventTypeOption1.Value)
                        {
                            StatusText = ResourceStrings.VentType1Error;
                            isVentError = true;
                        }


                        var ventTypeOption2 = ParameterData.First(x => x.Item == ResourceStrings.ParamVentType2);

                        if (ventTypeOption2.SelectedValue != ventTypeOption2.Value)
                        {
                            StatusText = ResourceStrings.VentType2Error;
                            isVentError = true;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                _logger.Debug(ResourceStrings.ErrorCheckingVentStatus + ex);
            }
            return isVentError;
        }

        /// <summary>
        /// Saves user parameter data to selected file
        /// </summary>
        public async void SaveConfig()
        {
            try
            {
                 await SaveConfigAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.Debug("Problem saving user config: " + ex);
            }
        }

        /// <summary>
        /// Saves the user parameter data to file
        /// </summary>
        public async Task SaveConfigAsync()
        {
            try
            {
                // Same lifetime pattern as the read token: created here, cancelled by Dispose,
                // disposed in finally.
                _saveCancellationTokenSource = new CancellationTokenSource();
                await Task.Run(() =>
                {
                    _saveCancellationTokenSource.Token.ThrowIfCancellationRequested();
                    _adapter.SaveConfigToFile(ParameterData);

                }, _saveCancellationTokenSource.Token).ConfigureAwait(false); 
            }
            catch (OperationCanceledException)
            {
                //Let this view be gone now. Swallow this...
            }
            catch (Exception ex)
            {
                _logger.Debug("Problem in saving configuration: " + ex);
            }
            finally
            {
                 _saveCancellationTokenSource?.Dispose();
                    _saveCancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Loads the config from selected file and display in parameter list
        /// </summary>
        public async Task LoadConfigFromFile()
        {
            try
            {
                var configData = _adapter.LoadConfigFromFile();

                if (configData != null)
                {
                    // UpdateDisplays runs synchronously and returns a completed task.
                    await UpdateDisplays(configData);
                }
                else
                {
                    MessageBox.Show(ResourceStrings.UserConfigIncompatibleFileErrorMsg, ResourceStrings.OpHistoryIncompatibleConfigErrorText);
                }

            }
            catch (Exception)
            {
                MessageBox.Show(ResourceStrings.UserConfigIncompatibleFileErrorMsg, ResourceStrings.OpHistoryIncompatibleConfigErrorText);
            }
        }

        /// <summary>
        /// Reset Parameter display with values in file
        /// </summary>
        /// <param name="settings">parameter values</param>
        private Task UpdateDisplays(IDictionary<string, object> settings)
        {
            foreach (var item in settings)
            {
                TryUpdateCorrespondingParameter(item);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the SelectedValue of the parameter whose Item equals the key to the value's string
        /// form. A key with no matching parameter, or a null value, turns into a VestException,
        /// which stops UpdateDisplays with earlier keys already applied.
        /// </summary>
        private void TryUpdateCorrespondingParameter(KeyValuePair<string, object> item)
        {
            try
            {
                lock (_lock)
                {
                     ParameterData.First(x => x.Item == item.Key).SelectedValue = item.Value.ToString();
                }
            }
            catch
            {
                 throw new VestException(ResourceStrings.ConfigParamNotFound, VestErrorCode.NotKnown);
            }
        }

        /// <summary>
        /// Edits the user parameter data
        /// </summary>
        public void EditConfig()
        {
            try
            {
                lock (_lock)
                {
                    StatusText = string.Empty;

                    ReadEnabled = !_enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.ReadEnable)).Value;
                    EditEnabled = !_enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.EditEnable)).Value;
                    WriteEnabled = _enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.WriteEnable)).Value;

                    foreach (var item in ParameterData)
                    {
                        bool editable = item.Access.CanWrite(_accessControl.Current);
                        item.Editable = editable;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Debug("Problem in edit user config: " + ex);
            }
        }

        /// <summary>
        /// Sets default values to user config	parameters
        /// </summary>
        public void SetDefaults()
        {
            StatusText = string.Empty;

            if (DefaultsParamData.Count == 0)
            {
                _adapter.GetDefaults();
            }
            else
            {
                ApplyDefaults();
            }
        }

        /// <summary>
        /// Cancels any unsaved changed to user config parameters
        /// </summary>
        public void Cancel()
        {
            try
            {
                Reset();

                ResetParametersEditableState();
                SetEditEnabledState();
            }
            catch (Exception ex)
            {
                _logger.Debug("Problem cancelling user config: " + ex);
            }
        }



        /// <summary>
        /// Performs tasks on close of this view
        /// </summary>
        public void Close()
        {
            Dispose();
        }



        /// <summary>
        /// Only cancels a read or save in progress; its catch swallows the cancellation and its
        /// finally disposes the source.
        /// </summary>
        public void Dispose()
        {
            _saveCancellationTokenSource?.Cancel();
            _readCancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Guards lookups that need a non-empty permission list; an empty list counts as not
        /// loaded.
        /// </summary>
        private bool IsOperationControlsAccessDataValid => _enableOperationControls != null && _enableOperationControls.Count > 0;

        private void SetEditEnabledState()
        {
            if (IsOperationControlsAccessDataValid)
            {
                EditEnabled = _enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.EditEnable)).Value;
                return;
            }

            EditEnabled = false;

        }

        /// <summary>
        ///  Applies default values to user config parameters
        /// </summary>
        private void ApplyDefaults()
        {
            // Every default key must match a parameter Item; otherwise First throws to the caller.
            foreach (var defaultValue in DefaultsParamData)
            {
                var userValue = ParameterData.First(x => x.Item == defaultValue.Key);
                userValue.SelectedValue = defaultValue.Value;
            }
        }


        /// <summary>
        /// Read on, Write and Edit off, status cleared, parameters read-only: the state used before
        /// permissions are applied or after a cancel.
        /// </summary>
        private void Reset()
        {
            StatusText = string.Empty;
            ReadEnabled = true;
            WriteEnabled = false;
            EditEnabled = false;

            ResetParametersEditableState();
        }

        /// <summary>
        /// Makes all the parameters show as read only
        /// </summary>
        private void ResetParametersEditableState()
        {
            foreach (var item in ParameterData)
            {
                item.Editable = false;
            }
        }

        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                // StatusText raises a notification only when the text changes; the boolean setters
                // below notify on every set.
                if (_statusText != value)
                {
                    _statusText = value;
                    NotifyOfPropertyChange(() => StatusText);
                }
            }
        }

        public bool EnablePanel
        {
            get
            {
                return _enablePanel;
            }
            set
            {
                _enablePanel = value;
                NotifyOfPropertyChange(() => EnablePanel);
            }
        }

        public bool ReadEnabled
        {
            get
            {
                return _readEnabled;
            }
            set
            {
                _readEnabled = value;
                NotifyOfPropertyChange(() => ReadEnabled);
            }
        }

        public bool EditEnabled
        {
            get
            {
                return _editEnabled;
            }
            set
            {
                _editEnabled = value;
                NotifyOfPropertyChange(() => EditEnabled);
            }
        }

        public bool WriteEnabled
        {
            get
            {
                return _writeEnabled;
            }
            set
            {
                _writeEnabled = value;
                NotifyOfPropertyChange(() => WriteEnabled);
            }
        }

        public bool FileLoadEnabled
        {
            get
            {
                return _fileLoad;
            }
            set
            {
                _fileLoad = value;
                NotifyOfPropertyChange(() => FileLoadEnabled);
            }
        }

        public bool FileSaveEnabled
        {
            get
            {
                return _fileSave;
            }
            set
            {
                _fileSave = value;
                NotifyOfPropertyChange(() => FileSaveEnabled);
            }
        }

        /// <summary>
        /// itemIndex is 1-based, so with 5 parameters, itemIndex 3 replaces row 2 and keeps that
        /// row's Access and Editable. Indices past the end are ignored. Index 0 makes the indexer
        /// throw, which is logged as a warning.
        /// </summary>
        public void UserConfigDataAvailable(int itemIndex, string itemName, string itemValue, IEnumerable<string> valueRange)
        {
            // Locks on the static _lock that the constructor registered for collection
            // synchronization.
            lock (_lock)
            {
                try
                {
                    //row number starts from zero in config table but in pump the parameter index 
                    //starts from 1. So decrement the index.
                    int adjstItemIndex = itemIndex - 1;
                    // Values for rows not yet in the list are ignored.
                    if (adjstItemIndex < ParameterData.Count)
                    {
                        var currentDisplayedValue = ParameterData[adjstItemIndex];
                        // An empty range from the pump keeps the range already shown for that row.
                        if (valueRange.Count() == 0)
                        {
                            valueRange = currentDisplayedValue.ValueRange.ToList();
                        }

                        if (itemIndex > ParameterData.Count)
                        {
                            ParameterData.Insert(adjstItemIndex, new ParameterDisplayData(itemIndex, itemName, itemValue, valueRange, currentDisplayedValue.Access, false));
                        }
                        else
                        {
                            // Replacing the whole item makes the ObservableCollection raise a
                            // replace notification for the bound view.
                            ParameterData[adjstItemIndex] = new ParameterDisplayData(itemIndex, itemName, itemValue, valueRange, currentDisplayedValue.Access, currentDisplayedValue.Editable);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Warn(ResourceStrings.ProblemInUserConfigModel + ex.ToString());
                }
            }
        }

        /// <summary>
        /// ParameterData and its collection synchronization are set up before the adapter receives
        /// this presenter, so its callbacks find a collection to fill.
        /// </summary>
        public UserConfigViewModel(IUserConfigurationAdapter adapter, IAccessControl accessControl, IDeviceConnectionBroker connectionBroker, ISystemLogWrapper logger, IFeatureAccessLevelReader featureAccess)
        {
            _adapter = adapter;
            _logger = logger;

            ParameterData = new ObservableCollection<ParameterDisplayData>();

            DefaultsParamData = new Dictionary<string, string>();
            BindingOperations.EnableCollectionSynchronization(ParameterData, _lock);
            _accessControl = accessControl;
            _adapter?.AddPresenter(this);

            _accessControl.AccessLevelChanged += OnAccessLevelChanged;
            _adapter.OnPumpStatusData += HandlePumpStatusData;

            _connectionBroker = connectionBroker;

            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);

            _enableOperationControls = new List<Operations>();
            _featureAccess = featureAccess;
        }

        /// <summary>
        /// Feeds CheckVentStatus; only the Accelerating flag of the status is kept.
        /// </summary>
        private void HandlePumpStatusData(PumpStatusData statusData)
        {
            _isPumpAccelerating = statusData.Accelerating;
        }

        /// <summary>
        /// Resets the view, then, if a device is active, fetches permissions for the new access
        /// level, updates the file buttons and re-reads the configuration. With no device the view
        /// stays reset.
        /// </summary>
        private void OnAccessLevelChanged(object sender, AccessLevelChangedEventArgs e)
        {
            Reset();
            if (_activeDevice != null)
            {
                _enableOperationControls = _featureAccess.GetFeatureAccessLevelForPumps(ResourceStrings.UserConfigFeature, _accessControl.Current.Name, _activeDevice.DeviceFamily, _activeDevice.DeviceVariant);
                if (_enableOperationControls != null)
                {
                    EnableControls();
                }
                ReadConfigFromPump();
            }
        }

        /// <summary>
        /// A null device resets the view. Otherwise permissions are fetched for the device family
        /// and variant, a read starts without being awaited, and the file and Read buttons are set.
        /// Any failure is logged as an error.
        /// </summary>
        public void DeviceChangedHandler(DeviceData device)
        {
            _activeDevice = device;

            if (_activeDevice != null) 
            {
                try
                {
                    _enableOperationControls = _featureAccess.GetFeatureAccessLevelForPumps(ResourceStrings.UserConfigFeature, _accessControl.Current.Name, _activeDevice.DeviceFamily, _activeDevice.DeviceVariant);
                    ReadConfigFromPump();

                    EnableControls();

                    ReadEnabled = _enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.ReadEnable)).Value;                    
                }
                catch(Exception ex)
                {
                    _logger.Error("Problem getting feature access level for user config view: " + ex.ToString()); 
                }
            }
            else
            {
                 Reset();
            }
        }

        /// <summary>
        /// File load and save buttons follow their permission entries.
        /// </summary>
        private void EnableControls()
        {
            FileLoadEnabled = _enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.FileLoadEnable)).Value;
            FileSaveEnabled = _enableOperationControls.FirstOrDefault(x => x.Title.Equals(ResourceStrings.FileSaveEnable)).Value;
        }

        public void AddDataParameterDisplayData(ParameterDisplayData displayData)
        {
            lock (_lock)
            {
                ParameterData.Add(displayData);
            }
        }

        /// <summary>
        /// Clearing the defaults makes the next SetDefaults ask the adapter again.
        /// </summary>
        public void RemoveDisplayParameters()
        {
            lock (_lock)
            {
                ParameterData.Clear();
            }
            DefaultsParamData.Clear();
        }

        /// <summary>
        /// Collection synchronization was registered for the instance created in the constructor.
        /// </summary>
        public ObservableCollection<ParameterDisplayData> ParameterData{ get; set; }

        public IDictionary<string, string> DefaultsParamData
        {
            get
            {
                return _defaultsParamData;
            }
            set
            {
                _defaultsParamData = value;
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate name. Defaults are applied when their count reaches
        /// the parameter count, so with 12 parameters the 12th default triggers ApplyDefaults.
        /// </summary>
        public void AddDefaultParameterValue(string name, string value)
        {
            DefaultsParamData.Add(name, value);

            if (_defaultsParamData.Count == ParameterData.Count)
            {
                ApplyDefaults();
            }
        }
    }
}
