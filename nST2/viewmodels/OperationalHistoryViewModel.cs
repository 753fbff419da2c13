/*
 * Presents a device's operational history: pump identity, drive identity, three groups of pump
 * history and one group of drive history, each held in an observable collection bound to the view.
 * The adapter fills these collections through the DataAvailable and Add callbacks once this object
 * registers itself as its presenter. The commands here read, write, load, save and reset history
 * through that same adapter. Access is decided at two levels: a per-device feature list switches
 * the buttons on or off, and each parameter's own access rule, checked against the current user,
 * sets its Editable flag. One static lock guards every change to the six synchronized collections,
 * so background threads and WPF binding can share them.
 */
namespace nST2.viewmodels
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using Access;
    using Caliburn.Micro;
    using ConfigurationSettings;
    using ConnectionManagerInterfaces;
    using Common;
    using CoreComponents.UseCaseInteractors;
    using DeviceDataModel;
    using InterfaceAdapters;
    using InterfaceAdapters.OperationalHistory;
    using InterfaceAdapters.Presenters;
    using InterfaceAdapters.UserAccess;
    using Resources;
    using SystemLogger;


    #endregion


    /// <summary>
    /// Serves both as the view model the view binds to and as the display the adapter calls back,
    /// so one object receives the data and exposes it. Dispose cancels any history operation that
    /// is still pending.
    /// </summary>
    public class OperationalHistoryViewModel : Screen, IOperationalHistoryViewModel, IOperationalHistoryDisplay, IDisposable
    {
        #region Properties

        /// <summary>
        /// Delay in milliseconds between the end of a write and the read-back that follows it in
        /// WriteHistoryToPump.
        /// </summary>
        private const int TWO_SECONDS_IN_MS = 2000;
        private bool _enablePanel;
        private bool _editEnabled;
        private bool _writeEnabled;
        private bool _isResetMinorEnabled;
        private bool _isResetMajorEnabled;
        private bool _isResetRunTimeDataEnabled;
        private bool _fileLoad;
        private bool _fileSave;
        /// <summary>
        /// Holds the length the adapter returned for the pump ID parameter last passed to
        /// GetParameterLength.
        /// </summary>
        private int _pumpIdParamLength;
        /// <summary>
        /// Titled on/off entries from the feature access reader for the current user and active
        /// device; each button flag is looked up here by title. The list is replaced on every
        /// device change and access-level change, and it can be null when the reader returns none,
        /// which is why callers check it first.
        /// </summary>
        private List<Operations> _operationControlsAccess;
        private IFeatureAccessLevelReader _featureAccess;
        private IDeviceConnectionBroker _connectionBroker;
        private IOperationalHistoryAdapter _adapter;
        private IAccessControl _accessControl;
        private DeviceData _activeDevice;
        private ISystemLogWrapper _logger;
        /// <summary>
        /// There is one token source per kind of background operation. Each is created when its
        /// operation starts, disposed and set to null in that operation's finally block, and
        /// cancelled by Dispose if it is still present.
        /// </summary>
        private CancellationTokenSource readHistoryCancellationTokenSource = null;
        private CancellationTokenSource writeHistoryCancellationTokenSource = null;
        private CancellationTokenSource saveHistoryCancellationTokenSource = null;
        private CancellationTokenSource loadHistoryCancellationTokenSource = null;

        public ObservableCollection<ParameterDisplayData> PumpIdParameterData { get; set; }
        public ObservableCollection<ParameterDisplayData> DriveIdParameterData { get; set; }
        public ObservableCollection<ParameterDisplayData> PumpHistoryParameterData1 { get; set; }
        public ObservableCollection<ParameterDisplayData> PumpHistoryParameterData2 { get; set; }
        public ObservableCollection<ParameterDisplayData> PumpHistoryParameterData3 { get; set; }
        public ObservableCollection<ParameterDisplayData> DriveHistoryParameterData { get; set; }
        public ObservableCollection<ParameterDisplayData> DefaultsParamData { get; set; }
        /// <summary>
        /// Static, so every instance shares one lock. It is passed to
        /// EnableCollectionSynchronization for the six synchronized collections, and every change
        /// to them in this class takes it, which lets binding read them while adapter callbacks
        /// write from other threads.
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// Bound flag that write and reset set back to true; nothing in this class sets it to
        /// false.
        /// </summary>
        private bool _setDefaultForegroundColor = true;
        /// <summary>
        /// Extended-history log path built by InitiateExtendedHistoryLogging; it stays empty until
        /// a device has been set up.
        /// </summary>
        private string _selectedFilePath = string.Empty;
        private IFilePathLocator _filePathLocator { get; set; }

        #endregion


        #region Command

        /// <summary>
        /// Issues the reset major services command.
        /// </summary>
        public void ResetMajor()
        {
            // Forwards the reset kind to the adapter on the caller's thread; no button state or
            // collection is changed here.
            _adapter.Reset(ResetType.ResetMajor);
        }

        /// <summary>
        /// Issues the reset minor services command.
        /// </summary>
        public void ResetMinor()
        {
            _adapter.Reset(ResetType.ResetMinor);
        }

        /// <summary>
        /// Issues the reset run time data command.
        /// </summary>
        public void ResetRunTimeData()
        {
            _adapter.Reset(ResetType.ResetRunTimeData);
        }

        /// <summary>
        /// Writes the history to the pump.
        /// </summary>
        public async void WriteHistoryToPump()
        {
            try
            {
                // Every history and pump ID parameter goes back to Editable true before the write.
                // DriveIdParameterData is left as it is and is not part of the write either.
                ResetParamAccessLevel(PumpIdParameterData);
                ResetParamAccessLevel(PumpHistoryParameterData1);
                ResetParamAccessLevel(PumpHistoryParameterData2);
                ResetParamAccessLevel(PumpHistoryParameterData3);
                ResetParamAccessLevel(DriveHistoryParameterData);

                SetDefaultForegroundColor = true;
                // The Edit and Write entries are applied the opposite way from
                // SetupEditStateControls: Edit takes its entry's value and Write takes the
                // negation, so with both entries true, Edit ends enabled and Write disabled. With
                // no access entries, both are turned off.
                if (IsOperationControlsAccessDataValid())
                {
                    EditEnabled = _operationControlsAccess.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.EditEnable)).Value;
                    WriteEnabled = !_operationControlsAccess.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.WriteEnable)).Value;
                }
                else
                {
                    EditEnabled = false;
                    WriteEnabled = false;
                }

                // Write, pause and re-read run strictly in order. Because of
                // ConfigureAwait(false), the delay and the read continue on a thread-pool thread
                // rather than on the caller's thread.
                await WriteHistoryToPumpAsync().ConfigureAwait(false);
                await Task.Delay(TWO_SECONDS_IN_MS).ConfigureAwait(false);
                await ReadHistoryAsync().ConfigureAwait(false);
            }
            catch (OperationCanceledException oce)
            {
            }
            catch (Exception ex)
            {
                _logger.Debug(Resources.ResourceStrings.OpHistoryWriteError + ex);
            }
        }

        /// <summary>
        /// Method: WriteHistoryToPumpAsync
        /// Description: This method writes history data to the pump.
        /// [Async call chain][WriteHistoryToPumpAsync][WriteHistoryToPump][OperationalHistoryViewModel]
        /// </summary>
        public async Task WriteHistoryToPumpAsync()
        {
            try
            {
                // The empty collection created here is filled only by ComputeCollections. That
                // copy is built on the caller's thread before the background task starts, so later
                // edits to the bound collections do not reach this write.
                IObservableCollection<ParameterDisplayData> paramCollection = new BindableCollection<ParameterDisplayData>();
                writeHistoryCancellationTokenSource = new CancellationTokenSource();
                paramCollection = ComputeCollections(paramCollection);
                await Task.Run(() =>
                {
                    // The token is checked only here, before the adapter call; once WriteHistory
                    // starts, cancelling does not stop it. If _adapter is null, the task finishes
                    // without writing.
                    writeHistoryCancellationTokenSource.Token.ThrowIfCancellationRequested();

                    if (_adapter != null)
                    {
                        _adapter.WriteHistory(paramCollection);
                    }
                }, writeHistoryCancellationTokenSource.Token).ConfigureAwait(false);

                return;
            }
            catch (OperationCanceledException oce)
            {
                return;
            }
            finally
            {
                // Disposing and clearing the field means Dispose skips a finished write.
                // Exceptions other than cancellation pass through to WriteHistoryToPump.
                writeHistoryCancellationTokenSource?.Dispose();
                writeHistoryCancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Flattens the pump ID group and the four history groups, in that order, into new entries
        /// that carry only index, item name and value. Pump ID values shorter than twice the
        /// adapter's length for their item are padded on the right with spaces: with a length of 4,
        /// "AB12" becomes "AB12" followed by four spaces, eight characters in all. Longer values
        /// pass unchanged.
        /// </summary>
        private IObservableCollection<ParameterDisplayData> ComputeCollections(IObservableCollection<ParameterDisplayData> paramCollection)
        {
            foreach (ParameterDisplayData newParamData in PumpIdParameterData)
            {
                var newValue = newParamData.Value;
                var paramLength = _adapter.SetPumpIdParamLength(newParamData.Item);
                if (newParamData.Value.Length < (paramLength * 2))
                {
                    newValue = newParamData.Value.PadRight(paramLength * 2);
                }
               
                paramCollection.Add(new ParameterDisplayData(newParamData.Index, newParamData.Item, newValue));
            }

            // History values are copied as they are, with no padding.
            foreach (ParameterDisplayData newParamData in PumpHistoryParameterData1)
            {
                paramCollection.Add(new ParameterDisplayData(newParamData.Index, newParamData.Item, newParamData.Value));
            }

            foreach (ParameterDisplayData newParamData in PumpHistoryParameterData2)
            {
                paramCollection.Add(new ParameterDisplayData(newParamData.Index, newParamData.Item, newParamData.Value));
            }

            foreach (ParameterDisplayData newParamData in PumpHistoryParameterData3)
            {
                paramCollection.Add(new ParameterDisplayData(newParamData.Index, newParamData.Item, newParamData.Value));
            }

            foreach (ParameterDisplayData newParamData in DriveHistoryParameterData)
            {
                paramCollection.Add(new ParameterDisplayData(newParamData.Index, newParamData.Item, newParamData.Value));
            }

            return paramCollection;
        }

        /// <summary>
        /// Edits the history.
        /// </summary>
        public void EditHistory()
        {
            // Holding the shared lock stops adapter callbacks from replacing collection entries
            // while SetupEditStateControls walks through them. Any failure is logged and not
            // rethrown.
            try
            {
               
                    lock (_lock)
                    {
                    
                            SetupEditStateControls();
                          
                    }
            }
            catch (Exception ex)
            {
                _logger.Debug(Resources.ResourceStrings.OpHistoryEditError + ex);
            }
            
        }

        /// <summary>
        /// Method: SetupEditStateControls
        /// Description: This method sets up the Write and Edit buttons based on Access Level.
        /// Without authentication, Operator or Maintenance user access level is set.
        /// Based on user access level, Edit and Write buttons become enabled/disabled
        /// </summary>
        private void SetupEditStateControls()
        {
            // Edit becomes the negation of its access entry and Write takes its entry as it is, so
            // with both entries true, Edit turns off and Write turns on. A null or empty list
            // turns both off.
            if (IsOperationControlsAccessDataValid())
            {
                EditEnabled = !_operationControlsAccess.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.EditEnable)).Value;
                WriteEnabled = _operationControlsAccess.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.WriteEnable)).Value;
            }
            else
            {
                EditEnabled = false;
                WriteEnabled = false;
            }

            // Pump ID parameters get per-user editability only at service or developer level. At
            // other levels they keep their current Editable state, which is true after a reset or
            // a load.
            if (AccessLevels.CheckServiceOrDeveloperUserLevelAccess(_accessControl.Current.Name))
            {
                SetParamAccessLevel(PumpIdParameterData);
            }

            SetParamAccessLevel(PumpHistoryParameterData1);
            SetParamAccessLevel(PumpHistoryParameterData2);
            SetParamAccessLevel(PumpHistoryParameterData3);
            SetParamAccessLevel(DriveHistoryParameterData);
        }

        /// <summary>
        /// Null and empty lists are treated alike, since an empty list has no entries to look up.
        /// </summary>
        private bool IsOperationControlsAccessDataValid()
        {
            return _operationControlsAccess != null && _operationControlsAccess.Count > 0;
        }

        /// <summary>
        /// Unlike SetupEditStateControls, this leaves WriteEnabled unchanged when there are no
        /// access entries.
        /// </summary>
        private void SetWriteEnabledState()
        {
            if(_operationControlsAccess != null && _operationControlsAccess.Count > 0)
            {
                WriteEnabled = _operationControlsAccess.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.WriteEnable)).Value;
            }
        }

        /// <summary>
        /// Method: SetParamAccessLevel
        /// Input Parameters: ObservableCollection<ParameterDisplayData>
        /// Description: This method enables the write functionality if user level is authenticated.
        /// Parameter isEnable True then Access is Maintanence user level.
        /// False then Operator Access User level.
        /// </summary>
        private void SetParamAccessLevel(ObservableCollection<ParameterDisplayData> paramDataCollection)
        {
            // Editable is stored as the negation of CanWrite: a parameter the current user may
            // write gets false, and one they may not write gets true, the same value
            // ResetParamAccessLevel gives to all of them.
            foreach (ParameterDisplayData paramData in paramDataCollection)
            {
                var canWrite = paramData.Access.CanWrite(_accessControl.Current);
                paramData.Editable = !canWrite; 
            }
        }

        /// <summary>
        /// Puts every entry back to Editable true, the state used before any per-user check.
        /// </summary>
        private void ResetParamAccessLevel(ObservableCollection<ParameterDisplayData> paramDataCollection)
        {
            foreach (ParameterDisplayData paramData in paramDataCollection)
            {
                paramData.Editable = true; 
            }
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public void Cancel()
        {
            // Reset runs on the caller's thread. If the adapter's Cancel throws, the error is
            // logged and the remaining reset steps are skipped.
            try
            {
                Reset();
            }
            catch (Exception ex)
            {
                _logger.Debug(Resources.ResourceStrings.OpHistoryCancelError + ex);
            }
        }

        /// <summary>
        /// Method: ReadHistoryAsync
        /// Description: This method issues a command to read drive and pump's history through the adapter.
        /// [Async call chain][ReadHistoryAsync][WriteHistoryToPump][OperationalHistoryViewModel]
        /// </summary>
        public async Task ReadHistoryAsync()
        {
            try
            {
                // Unlike write, save and load, this method logs failures other than cancellation
                // itself and never throws to its caller; a null _adapter ends up logged the same
                // way.
                readHistoryCancellationTokenSource = new CancellationTokenSource();

                await Task.Run(() =>
                {
                    readHistoryCancellationTokenSource.Token.ThrowIfCancellationRequested();
                    _adapter.ReadHistory();
                }, readHistoryCancellationTokenSource.Token).ConfigureAwait(false);

                return;
            }
            catch (OperationCanceledException oce)
            {
                return;
            }
            catch (Exception ex)
            {
                _logger.Debug(Resources.ResourceStrings.OpHistoryReadError + ex);
                return;
            }
            finally
            {
                // The field is cleared so that Dispose does not call Cancel on a source that is
                // already disposed.
                readHistoryCancellationTokenSource?.Dispose();
                readHistoryCancellationTokenSource = null;
            }
        }

        /// <summary>
        /// This method loads history from the file.
        /// </summary>
        public async void LoadHistoryFromFile()
        {
            try
            {
                // LoadHistoryFromFileAsync already catches cancellation and every other exception,
                // showing a message for the latter, so these handlers see only failures raised
                // outside its try block.
                await LoadHistoryFromFileAsync();
            }
            catch (OperationCanceledException oce)
            {
            }
            catch (Exception ex)
            {
                _logger.Debug(Resources.ResourceStrings.OpHistoryFileError + ex);
            }
        }

        /// <summary>
        /// Reads the file and refreshes the display on a thread-pool thread. Any failure other than
        /// cancellation that escapes LoadHistory shows the incompatible-configuration message box
        /// from that background context.
        /// </summary>
        public async Task LoadHistoryFromFileAsync()
        {
            try
            {
                loadHistoryCancellationTokenSource = new CancellationTokenSource();

                await Task.Run(() =>
                {
                    loadHistoryCancellationTokenSource.Token.ThrowIfCancellationRequested();
                    
                    LoadHistory();

                }, loadHistoryCancellationTokenSource.Token).ConfigureAwait(false);

                return;
            }
            catch (OperationCanceledException oce)
            {
                return;
            }
            catch (Exception)
            {
                // This is the same message a null load result shows, so both outcomes look alike
                // to the user.
                MessageBox.Show(ResourceStrings.OpHistoryIncompatibleConfigErrorText, ResourceStrings.IncompatibleConfigErrorCaption);
                return;
            }
            finally
            {
                loadHistoryCancellationTokenSource?.Dispose();
                loadHistoryCancellationTokenSource = null;
            }
        }

        private void LoadHistory()
        {
            // The adapter reads the file first, and the editable flags are then reset whatever it
            // returned. A null result shows the incompatible-configuration message, an empty
            // dictionary changes nothing further, and a non-empty one is applied entry by entry.
            var settings = _adapter.LoadHistoryFromFile();
            ResetParamAccessLevel(PumpIdParameterData);
            ResetParamAccessLevel(PumpHistoryParameterData1);
            ResetParamAccessLevel(PumpHistoryParameterData2);
            ResetParamAccessLevel(PumpHistoryParameterData3);
            ResetParamAccessLevel(DriveHistoryParameterData);

            if (settings != null)
            {
                if (settings.Count > 0)
                {
                    UpdateDisplayAfterLoad(settings);
                }
            }
            else
            {
                MessageBox.Show(ResourceStrings.OpHistoryIncompatibleConfigErrorText, ResourceStrings.IncompatibleConfigErrorCaption);
            }
        }

        /// <summary>
        /// Method: Reset
        /// Description: This method issues a command to reset drive and pump's Operational history.
        /// </summary>
        private void Reset()
        {
            // Cancels any adapter operation first, then sets Edit on, Write off, every parameter
            // to Editable true and the default foreground colour. The reset, file and panel flags
            // are left as they are.
            _adapter?.Cancel();
            EditEnabled = true;
            WriteEnabled = false;
            ResetParamAccessLevel(PumpIdParameterData);
            ResetParamAccessLevel(PumpHistoryParameterData1);
            ResetParamAccessLevel(PumpHistoryParameterData2);
            ResetParamAccessLevel(PumpHistoryParameterData3);
            ResetParamAccessLevel(DriveHistoryParameterData);
            SetDefaultForegroundColor = true;
        }

        /// <summary>
        /// Applies each loaded key to its matching parameter, then recomputes button and
        /// editability state from access rights. The first key that matches no parameter raises a
        /// VestException, which ends the loop and is only logged here, so later keys are not
        /// applied and SetupEditStateControls is skipped.
        /// </summary>
        private void UpdateDisplayAfterLoad(IDictionary<string, object> settings)
        {
            try
            {
                foreach (var item in settings)
                {   
                    TryUpdateCorrespondingParameter(item);
                }

                SetupEditStateControls();
            }
            catch (Exception ex)
            {
                _logger.Debug(Resources.ResourceStrings.OpHistoryFileLoadError + ex);
            }
        }

        private void TryUpdateCorrespondingParameter(KeyValuePair<string, object> item)
        {
            try
            {
                // A key is an item name followed by one tag word. Split(null) splits on any
                // whitespace; dropping the last part and rejoining with single spaces gives the
                // item name, while SetParamProperties reads that last word as the tag. For
                // example, the key "A B C" gives item "A B" and tag "C".
                string[] arr = item.Key.Trim().Split(null);
                lock (_lock)
                {
            
                    string parameterItem = string.Join(" ", arr.Where((o, i) => i != arr.Length - 1).ToArray());

                    // The item name decides which group is searched: the minor service names go to
                    // the first pump history group, the major service names to the second, the six
                    // run-time and count names to the third, and any other name to drive history.
                    // First throws when no entry in that group has the item name.
                    if (parameterItem.Equals(Resources.ResourceStrings.LastMinorService) ||
                        parameterItem.Equals(Resources.ResourceStrings.NextMinorService))
                    {
                        ParameterDisplayData updateableParam = PumpHistoryParameterData1
                            .First(x => x.Item == parameterItem);

                        SetParamProperties(item, updateableParam);
                    }
                    else if (parameterItem.Equals(Resources.ResourceStrings.LastMajorService) ||
                             parameterItem.Equals(Resources.ResourceStrings.NextMajorService))
                    {
                        ParameterDisplayData updateableParam = PumpHistoryParameterData2
                            .First(x => x.Item == parameterItem);

                        SetParamProperties(item, updateableParam);
                    }
                    else if (parameterItem.Equals(Resources.ResourceStrings.RunTimeTotal) ||
                             parameterItem.Equals(Resources.ResourceStrings.CycleCount) ||
                             parameterItem.Equals(Resources.ResourceStrings.KnockCount) ||
                             parameterItem.Equals(Resources.ResourceStrings.RunTimeRemaining) ||
                             parameterItem.Equals(Resources.ResourceStrings.CyclesRemaining) ||
                             parameterItem.Equals(Resources.ResourceStrings.KnocksRemaining))
                    {
                        ParameterDisplayData updateableParam = PumpHistoryParameterData3
                            .First(x => x.Item == parameterItem);

                        SetParamProperties(item, updateableParam);
                    }
                    else
                    {
                        ParameterDisplayData updateableParam = DriveHistoryParameterData
                            .First(x => x.Item == parameterItem);

                        SetParamProperties(item, updateableParam);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, whether a missing match or a tag conversion error, is reported as
                // the same VestException with the missing-component code, and the original
                // exception is not attached.
                throw new VestException(Resources.ResourceStrings.OperationalHistoryParamNotFound, VestErrorCode.MissingComponent);
            }
        }

        /// <summary>
        /// Sets only the one property the tag names; an unknown tag changes nothing. Index uses
        /// Convert.ToInt32 on the value's text, and Editable and Updated need the value to be a
        /// boolean already, or the cast throws. A ValueRange tag appends to the existing list
        /// instead of replacing it, so loading the same key twice adds the value twice.
        /// </summary>
        private static void SetParamProperties(KeyValuePair<string, object> item, ParameterDisplayData updateableParam)
        {
            // Splits on single spaces only, so the tag is whatever follows the last space; for
            // single-spaced keys this matches the name split in TryUpdateCorrespondingParameter.
            var lastWord = item.Key.Split(' ').Last();

            if (lastWord == Resources.ResourceStrings.OperationalHistoryIndexTag) updateableParam.Index = Convert.ToInt32(item.Value.ToString());
            else if (lastWord == Resources.ResourceStrings.OperationalHistoryItemTag) updateableParam.Item = item.Value.ToString();
            else if (lastWord == Resources.ResourceStrings.OperationalHistoryValueTag) updateableParam.Value = item.Value.ToString();
            else if (lastWord == ResourceStrings.OperationalHistoryHoursTag) updateableParam.HoursValue = item.Value.ToString();
            else if (lastWord == Resources.ResourceStrings.OperationalHistoryMinutesTag) updateableParam.MinutesValue = item.Value.ToString();
            else if (lastWord == Resources.ResourceStrings.OperationalHistorySecondsTag) updateableParam.SecondsValue = item.Value.ToString();
            else if (lastWord == Resources.ResourceStrings.OperationalHistoryUnitsTag) updateableParam.Units = item.Value.ToString();
            else if (lastWord == Resources.ResourceStrings.OperationalHistoryEditableTag) updateableParam.Editable = (bool)item.Value;
            else if (lastWord == Resources.ResourceStrings.OperationalHistoryUpdatedTag) updateableParam.Updated = (bool)item.Value;
            else if (lastWord == Resources.ResourceStrings.OperationalHistoryValueRangeTag) updateableParam.ValueRange.Add(item.Value.ToString());
        }

        /// <summary>
        /// Each of these setters stores the value and raises a change notification every time, even
        /// when the value is unchanged, so the bound control is always refreshed.
        /// </summary>
        public bool EnablePanel
        {
            get
            {
                return this._enablePanel;
            }
            set
            {
                this._enablePanel = value;
                NotifyOfPropertyChange(() => EnablePanel);
            }
        }

        public bool EditEnabled
        {
            get
            {
                return this._editEnabled;
            }
            set
            {
                this._editEnabled = value;
                NotifyOfPropertyChange(() => EditEnabled);
            }
        }

        public bool WriteEnabled
        {
            get
            {
                return this._writeEnabled;
            }
            set
            {
                this._writeEnabled = value;
                NotifyOfPropertyChange(() => WriteEnabled);
            }
        }

        public bool SetDefaultForegroundColor
        {
            get
            {
                return this._setDefaultForegroundColor;
            }
            set
            {
                this._setDefaultForegroundColor = value;
                NotifyOfPropertyChange(() => SetDefaultForegroundColor);
            }
        }

        public bool ResetMinorEnable
        {

            get
            {
                return this._isResetMinorEnabled;
            }
            set
            {
                this._isResetMinorEnabled = value;
                NotifyOfPropertyChange(() => ResetMinorEnable);
            }
        }

        public bool ResetMajorEnable
        {

            get
            {
                return this._isResetMajorEnabled;
            }
            set
            {
                this._isResetMajorEnabled = value;
                NotifyOfPropertyChange(() => ResetMajorEnable);
            }
        }

        public bool ResetRunTimeDataEnable
        {
            get
            {
                return this._isResetRunTimeDataEnabled;
            }
            set
            {
                this._isResetRunTimeDataEnabled = value;
                NotifyOfPropertyChange(() => ResetRunTimeDataEnable);
            }
        }

        public bool FileLoadEnabled
        {

            get
            {
                return this._fileLoad;
            }
            set
            {
                this._fileLoad = value;
                NotifyOfPropertyChange(() => FileLoadEnabled);
            }
        }

        public bool FileSaveEnabled
        {

            get
            {
                return this._fileSave;
            }
            set
            {
                this._fileSave = value;
                NotifyOfPropertyChange(() => FileSaveEnabled);
            }
        }

        public int PumpIdParamLength
        {
            get
            {
                return this._pumpIdParamLength;
            }
            set
            {
                this._pumpIdParamLength = value;
                NotifyOfPropertyChange(() => PumpIdParamLength);
            }
        }

        /// <summary>
        /// Looks up the length for one pump ID parameter, shows it through PumpIdParamLength and
        /// sets AlphaNumericValidationRule.Length to the same number, so the validation rule
        /// follows the parameter queried most recently.
        /// </summary>
        public void GetParameterLength(string paramameter)
        {
            PumpIdParamLength = _adapter.SetPumpIdParamLength(paramameter);
            AlphaNumericValidationRule.Length = PumpIdParamLength;
        }

        #region Observable collection implementation 

        /// <summary>
        /// Adapter callback for a pump ID value. itemIndex is one-based, so item 3 refers to
        /// position 2. The entry currently at that position supplies the value range and access
        /// rule, and a new entry holding the single value with no units takes its place. Replacing
        /// the whole entry raises a collection Replace notification, and any exception, such as an
        /// index past the end, is logged as a warning.
        /// </summary>
        public void IdDataAvailable(int itemIndex, string itemName, string itemValue)
        {
            lock (_lock)
            {
                try
                {
                    var index = itemIndex - 1;
                    var property = PumpIdParameterData[index];
                    if (itemIndex > PumpIdParameterData.Count)
                    {
                        PumpIdParameterData.Insert(index, new ParameterDisplayData(itemIndex, itemName, new[] { itemValue }, string.Empty, property.ValueRange, property.Access, true));
                    }
                    else
                    {
                        PumpIdParameterData[index] = new ParameterDisplayData(itemIndex, itemName, new[] { itemValue }, string.Empty, property.ValueRange, property.Access, true);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Warn(Resources.ResourceStrings.OpHistoryIdDataUpdateError + ex);
                }

            }
        }

        /// <summary>
        /// Follows the same scheme as IdDataAvailable, except that trailing NUL characters are
        /// stripped from the value and the new entry's last flag is false, where the pump callbacks
        /// pass true.
        /// </summary>
        public void DriveIdDataAvailable(int itemIndex, string itemName, string itemValue)
        {
            lock (_lock)
            {
                try
                {
                    var index = itemIndex - 1;
                    var property = DriveIdParameterData[index];
                    if (itemIndex > DriveIdParameterData.Count)
                    {
                        DriveIdParameterData.Insert(index, new ParameterDisplayData(itemIndex, itemName, itemValue.TrimEnd('\0'),
                            property.ValueRange, property.Access, false));
                    }
                    else
                    {
                        DriveIdParameterData[index] = new ParameterDisplayData(itemIndex, itemName, itemValue.TrimEnd('\0'),
                            property.ValueRange, property.Access, false);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Warn(Resources.ResourceStrings.OpHistoryDriveDataUpdateError + ex);
                }
            }
        }

        /// <summary>
        /// The pump history callbacks keep the same one-based replacement and carry the value parts
        /// and units through; the three groups differ only in which collection they update.
        /// </summary>
        public void PumpHistory1DataAvailable(int itemIndex, string itemName, string[] itemValue, string units)
        {
            lock (_lock)
            {
                try
                {
                    var index = itemIndex - 1;
                    var property = PumpHistoryParameterData1[index];

                    if (itemIndex > PumpHistoryParameterData1.Count)
                    {
                        PumpHistoryParameterData1.Insert(index, new ParameterDisplayData(itemIndex, itemName, itemValue, units, property.ValueRange, property.Access, true));
                    }
                    else
                    {
                        PumpHistoryParameterData1[index] = new ParameterDisplayData(itemIndex, itemName, itemValue, units, property.ValueRange, property.Access, true);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Warn(Resources.ResourceStrings.OpHistoryDataUpdateError + ex);
                }
            }
        }

        public void PumpHistory2DataAvailable(int itemIndex, string itemName, string[] itemValue, string units)
        {
            lock (_lock)
            {

                try
                {
                    var index = itemIndex - 1;
                    var property = PumpHistoryParameterData2[index];

                    if (itemIndex > PumpHistoryParameterData2.Count)
                    {
                        PumpHistoryParameterData2.Insert(index,
                            new ParameterDisplayData(itemIndex, itemName, itemValue, units, property.ValueRange, property.Access, true));
                    }
                    else
                    {
                        PumpHistoryParameterData2[index] = new ParameterDisplayData(itemIndex, itemName, itemValue, units, property.ValueRange, property.Access, true);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Warn(Resources.ResourceStrings.OpHistoryDataUpdateError + ex);
                }
            }
        }

        public void PumpHistory3DataAvailable(int itemIndex, string itemName, string[] itemValue, string units)
        {
            lock (_lock)
            {
                try
                {
                    var index = itemIndex - 1;
                    var property = PumpHistoryParameterData3[index];

                    if (itemIndex > PumpHistoryParameterData3.Count)
                    {
                        PumpHistoryParameterData3.Insert(index,
                            new ParameterDisplayData(itemIndex, itemName, itemValue, units, property.ValueRange, property.Access, true));
                    }
                    else
                    {
                        PumpHistoryParameterData3[index] = new ParameterDisplayData(itemIndex, itemName, itemValue, units, property.ValueRange, property.Access, true);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Warn(Resources.ResourceStrings.OpHistoryDataUpdateError + ex);
                }
            }
        }

        /// <summary>
        /// Drive history uses the same scheme but logs a drive-specific warning.
        /// </summary>
        public void DriveHistoryDataAvailable(int itemIndex, string itemName, string[] itemValue, string units)
        {
            lock (_lock)
            {
                try
                {
                    var index = itemIndex - 1;
                    var property = DriveHistoryParameterData[index];

                    if (itemIndex > DriveHistoryParameterData.Count)
                    {
                        DriveHistoryParameterData.Insert(index, new ParameterDisplayData(itemIndex, itemName, itemValue, units, property.ValueRange, property.Access, true));
                    }
                    else
                    {
                        DriveHistoryParameterData[index] = new ParameterDisplayData(itemIndex, itemName, itemValue, units, property.ValueRange, property.Access, true);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Warn(Resources.ResourceStrings.OpHistoryDriveHistoryUpdateError + ex);
                }
            }
        }

        #endregion
        #endregion

        #region Public Public
        /// <summary>
        /// The adapter is the only dependency handled as possibly null here; the connection broker
        /// and access control are used straight away.
        /// </summary>
        public OperationalHistoryViewModel(IOperationalHistoryAdapter adapter, IAccessControl accessControl,
                                            IDeviceConnectionBroker connectionBroker, 
                                            ISystemLogWrapper logger,
                                            IFeatureAccessLevelReader featureAccess,
                                            IFilePathLocator filePathLocator = null)
        {
            #region Operational History Data Collection Initialization

            _adapter = adapter;
            _logger = logger;
            PumpIdParameterData = new ObservableCollection<ParameterDisplayData>();
            DriveIdParameterData = new ObservableCollection<ParameterDisplayData>();
            PumpHistoryParameterData1 = new ObservableCollection<ParameterDisplayData>();
            PumpHistoryParameterData2 = new ObservableCollection<ParameterDisplayData>();
            PumpHistoryParameterData3 = new ObservableCollection<ParameterDisplayData>();
            DriveHistoryParameterData = new ObservableCollection<ParameterDisplayData>();
            DefaultsParamData = new ObservableCollection<ParameterDisplayData>();

            #region Setting up the Thread (Synchronized) mode for the Observable collections 

            //exception is thrown new System.InvalidOperationException("This type of CollectionView does not support changes to its SourceCollection from a thread different from the Dispatcher thread.

            BindingOperations.EnableCollectionSynchronization(PumpIdParameterData, _lock);
            // Together with the line above, this registers each collection with WPF binding under
            // _lock, so views take the lock while reading and changes made under it from other
            // threads do not raise the cross-thread exception. DefaultsParamData is not
            // registered.
            BindingOperations.EnableCollectionSynchronization(DriveIdParameterData, _lock);
            BindingOperations.EnableCollectionSynchronization(PumpHistoryParameterData1, _lock);
            BindingOperations.EnableCollectionSynchronization(PumpHistoryParameterData2, _lock);
            BindingOperations.EnableCollectionSynchronization(PumpHistoryParameterData3, _lock);
            BindingOperations.EnableCollectionSynchronization(DriveHistoryParameterData, _lock);

            #endregion

            #endregion

            _accessControl = accessControl;

            _connectionBroker = connectionBroker;
            // From here on, the broker and the adapter can call into this object; the active
            // device arrives through DeviceChangedHandler.
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
            _adapter?.AddPresenter(this);
            _accessControl.AccessLevelChanged += OnAccessLevelChanged;
            // Starts empty, so the validity check fails and Edit and Write stay off until a device
            // supplies access entries.
            _operationControlsAccess = new List<Operations>();
            _featureAccess = featureAccess;
            _filePathLocator = filePathLocator;
        }

        /// <summary>
        /// Runs on every active-device change. With a device, it loads access entries for the
        /// current user, device family and variant, enables the buttons, sets up the adapter,
        /// builds the log path and then starts the extended history read. The order matters because
        /// ReadExtendedHistory receives _selectedFilePath, which only
        /// InitiateExtendedHistoryLogging sets. A null access list is logged, but setup and reading
        /// still go ahead. A null device resets the view, and since the method is async void,
        /// failures are caught and logged here.
        /// </summary>
        public async void DeviceChangedHandler(DeviceData device)
        {
            _activeDevice = device;

            if (_activeDevice != null)
            {
                try
                {
                    _operationControlsAccess = _featureAccess.GetFeatureAccessLevelForPumps(ResourceStrings.OpHistoryFeature, _accessControl.Current.Name, _activeDevice.DeviceFamily, _activeDevice.DeviceVariant);

                    if (_operationControlsAccess != null)
                    {
                        EnableControls();
                    }
                    else
                    {
                        _logger.Error("Could not get feature access level for operational history view");
                    }

                    _adapter.Setup(_activeDevice);
                    InitiateExtendedHistoryLogging();
                    await _adapter.ReadExtendedHistory(_selectedFilePath).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    _logger.Error("Problem getting feature access level for operational history view: " + ex.ToString());
                }

            }
            else
            {
                Reset();
            }
        }

        public void InitiateExtendedHistoryLogging()
        {
            _filePathLocator.SetUp();
            // Joins the default folder, a backslash, the default file name and a .tsv extension
            // for debug log data; folder D and name N give D\N.tsv.
            _selectedFilePath = _filePathLocator.GetDefaultFilePath(FileDataType.DebugLogData) + @"\" + _filePathLocator.GetDefaultFileName(FileDataType.DebugLogData) + ".tsv";
        }

        /// <summary>
        /// Sets six flags from the entries with matching titles. WriteEnabled and EnablePanel are
        /// not touched, so WriteEnabled keeps whatever Reset or an edit left it with.
        /// </summary>
        private void EnableControls()
        {
            EditEnabled = _operationControlsAccess.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.EditEnable)).Value;
            FileLoadEnabled = _operationControlsAccess.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.FileLoadEnable)).Value;
            FileSaveEnabled = _operationControlsAccess.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.FileSaveEnable)).Value;
            ResetMinorEnable = _operationControlsAccess.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.ResetMinorEnable)).Value;
            ResetMajorEnable = _operationControlsAccess.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.ResetMajorEnable)).Value;
            ResetRunTimeDataEnable = _operationControlsAccess.FirstOrDefault(x => x.Title.Equals(Resources.ResourceStrings.ResetRunTimeDataEnable)).Value;
        }

        /// <summary>
        /// Pending operations are cancelled before the adapter is closed.
        /// </summary>
        public void Close()
        {
            Dispose();
            _adapter.Close();
        }

        /// <summary>
        /// Reset runs first, cancelling adapter work and clearing edit state, and then the access
        /// entries are reloaded for the new level; without an active device, only the reset
        /// happens. Unlike DeviceChangedHandler, this handler does not catch exceptions.
        /// </summary>
        private void OnAccessLevelChanged(object sender, AccessLevelChangedEventArgs e)
        {
            Reset();

            if (_activeDevice != null)
            {
                _operationControlsAccess = _featureAccess.GetFeatureAccessLevelForPumps(ResourceStrings.OpHistoryFeature, _accessControl.Current.Name, _activeDevice.DeviceFamily, _activeDevice.DeviceVariant);
                if (_operationControlsAccess != null)
                {
                    EnableControls();
                }
            }
        }

        /// <summary>
        /// Use this method to add data to Id Data collection
        /// </summary>
        public void AddIdDataParameterDisplayData(ParameterDisplayData displayData)
        {
            // Adds run under the shared lock, like the callbacks, so the adapter can fill the
            // collections from any thread.
            lock (_lock)
            {
                PumpIdParameterData.Add(displayData);
            }
        }
        public void AddDriveIdParameterDisplayData(ParameterDisplayData displayData)
        {
            lock (_lock)
            {
                DriveIdParameterData.Add(displayData);
            }
        }
        public void AddPumpHistory1ParamDisplayData(ParameterDisplayData displayData)
        {
            lock (_lock)
            {
                PumpHistoryParameterData1.Add(displayData);
            }
        }

        public void AddPumpHistory2ParamDisplayData(ParameterDisplayData displayData)
        {
            lock (_lock)
            {
                PumpHistoryParameterData2.Add(displayData);
            }
        }

        public void AddPumpHistory3ParamDisplayData(ParameterDisplayData displayData)
        {
            lock (_lock)
            {
                PumpHistoryParameterData3.Add(displayData);
            }
        }

        public void AddDriveHistoryParamDisplayData(ParameterDisplayData displayData)
        {
            lock (_lock)
            {
                DriveHistoryParameterData.Add(displayData);
            }
        }

        /// <summary>
        /// This method saves the history to file.
        /// </summary>
        public async void SaveHistoryToFile()
        {
            try
            {
                await SaveHistoryToFileAsync();
            }
            catch (Exception ex)
            {
                _logger.Debug(Resources.ResourceStrings.OpHistoryFileSaveError + ex);
            }
        }

        /// <summary>
        /// Method: Save(save history to the file)
        /// Description: This method saves all the items of three history items in the file. The file format is such that the data looks good
        /// when imported into a spreadheet as well as imoported into the nST2 programme later. 
        /// </summary>
        public async Task SaveHistoryToFileAsync()
        {
            try
            {
                // Concat is lazy, so the three pump history groups are read when the adapter
                // enumerates them on the background thread, not here, and drive history is passed
                // as the live collection. Pump ID and drive ID data are not saved.
                var joinedCollection = PumpHistoryParameterData1.Concat(PumpHistoryParameterData2).Concat(PumpHistoryParameterData3);
                saveHistoryCancellationTokenSource = new CancellationTokenSource();

                await Task.Run(() =>
                {
                    // As with the other operations, the token is checked only before the adapter
                    // call. Failures other than cancellation reach SaveHistoryToFile, which logs
                    // them.
                    saveHistoryCancellationTokenSource.Token.ThrowIfCancellationRequested();
                    _adapter.SaveHistory(joinedCollection, DriveHistoryParameterData);
                }, saveHistoryCancellationTokenSource.Token).ConfigureAwait(false);

                return;
            }
            catch (OperationCanceledException oce)
            {
                return;
            }
            finally
            {
                saveHistoryCancellationTokenSource?.Dispose();
                saveHistoryCancellationTokenSource = null;
            }
        }

        /// <summary>
        /// The six synchronized collections are cleared under the lock. DefaultsParamData, which is
        /// not registered for synchronization, is cleared after the lock is released.
        /// </summary>
        public void RemoveDisplayParameters()
        {
            lock (_lock)
            {
                PumpIdParameterData.Clear();
                DriveIdParameterData.Clear();
                PumpHistoryParameterData1.Clear();
                PumpHistoryParameterData2.Clear();
                PumpHistoryParameterData3.Clear();
                DriveHistoryParameterData.Clear();
            }
            DefaultsParamData.Clear();
        }

        /// <summary>
        /// Cancels all four sources before disposing them. Each background task checks its token
        /// only on entry, so a task whose adapter call has already begun runs to completion; its
        /// own finally block then disposes the source again and clears the field.
        /// </summary>
        public void Dispose()
        {

            readHistoryCancellationTokenSource?.Cancel();
            writeHistoryCancellationTokenSource?.Cancel();
            saveHistoryCancellationTokenSource?.Cancel();
            loadHistoryCancellationTokenSource?.Cancel();

            readHistoryCancellationTokenSource?.Dispose();
            writeHistoryCancellationTokenSource?.Dispose();
            saveHistoryCancellationTokenSource?.Dispose();
            loadHistoryCancellationTokenSource?.Dispose();
        }
        #endregion

        /// <summary>
        /// Adds nothing to activation beyond the base behaviour.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
        }
    }
}
