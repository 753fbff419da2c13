/*
 * Presents a device fault log: it starts the read through an adapter, turns the collected
 * LogEntries into a list of displayable faults, lets the user step through them with previous and
 * next, and saves the report text. The adapter receives this object as its display in the
 * constructor, and device change notifications from the connection broker enable reading, or reset
 * the controls when no device is active. The fault list is not cached: each read of Faults asks
 * the adapter to split LogEntries again, and that getter also sets the combo box and next-button
 * state.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceDataModel;
using InterfaceAdapters.FaultLog;
using System.IO;
using SystemLogger;
using System.Collections.ObjectModel;
using DeviceDataModel.Identity;
using DeviceDataModel.History;
using DeviceDataModel.FaultLog;
using ConnectionManagerInterfaces;
using CoreComponents.DomainEntities;
using Common;
using FaultLogEntry = CoreComponents.DomainEntities.FaultLogEntry;

namespace nST2.viewmodels
{
    /// <summary>
    /// Event data carrying a single numeric value, zero when built without an argument.
    /// </summary>
    public class FaultLogEntriesAvailableEventArgs : EventArgs
    {
        public double Value { get; set; }

        public FaultLogEntriesAvailableEventArgs()
        {
            Value = 0;
        }
        public FaultLogEntriesAvailableEventArgs(double value)
        {
            Value = value;
        }
    }

    public class FaultLogViewModel : Screen, IFaultLogViewModel, IFaultLogDisplay
    {
        /// <summary>
        /// Report lines; Text joins them for display and saving.
        /// </summary>
        private string[] _report;
        private string _currentEntry;
        private bool _running;
        private bool _canSave;
        private bool _readEnabled;
        private FaultLogEntryDisplay _selectedFault;
        private int _selectedFaultIndex;
        private ICollection<FaultLogEntryDisplay> _faults;
        private string _selectedFaultInformation;
        private bool _prevEnabled;
        private bool _nextEnabled;
        private DeviceData _activeDevice;
        /// <summary>
        /// Starts as a relative path to the current working directory.
        /// </summary>
        private string _directory = "./";
        private IDeviceConnectionBroker _connectionBroker;
        private string _text;
        private bool _enableComboBox;
        private ISystemLogWrapper _logger;
        /// <summary>
        /// Raw entries collected during a read; Faults is rebuilt from them on every access.
        /// </summary>
        public List<InverterLogEntry> LogEntries { get; set; }
        public DriveOperationalHistory DriveHistory { get; set; }
        public InverterFaultLogScalingFactors Fsv { get; set; }
        public DriveIdentityInfo Identity { get; set; }
        public PumpOperationalHistory PumpHistory { get; set; }

        /// <summary>
        /// Detail lines of the selected fault, or null when nothing is selected.
        /// </summary>
        public ICollection<string> SelectedFaultInformation
        {
            get
            {
                return _selectedFault?.FaultInformation;
            }
            set
            {
                _selectedFaultInformation = SelectedFault.Index;
                NotifyOfPropertyChange(() => SelectedFaultInformation);
            }
        }
        /// <summary>
        /// Each read disables the combo box, rebuilds the list from LogEntries through the adapter,
        /// and re-enables the combo box and the next button only when the list is non-empty; an
        /// empty result leaves NextEnabled unchanged. Any code that reads Faults, including Count,
        /// redoes this work each time.
        /// </summary>
        public ICollection<FaultLogEntryDisplay> Faults
        {
            get
            {
                EnableComboBox = false;
                _faults = m_ReadFaultLogAdapter.SplitFaultLogReport(this.LogEntries);
                if (_faults.Count != 0)
                {
                    NextEnabled = true;
                    EnableComboBox = true;
                }
                return _faults;
            }
            set
            {
                _faults = value;
                NotifyOfPropertyChange(() => Faults);
            }
        }

        public FaultLogEntryDisplay SelectedFault
        {
            get
            {
                return _selectedFault;
            }
            set
            {
                _selectedFault = value;
                NotifyOfPropertyChange(() => SelectedFault);
                NotifyOfPropertyChange(() => SelectedFaultInformation);
            }
        }

        /// <summary>
        /// Acts only on a real change, so setting the same index neither recalculates the buttons
        /// nor notifies.
        /// </summary>
        public int SelectedFaultIndex
        {
            get
            {
                return _selectedFaultIndex;
            }
            set
            {
                if (_selectedFaultIndex != value)
                {
                    _selectedFaultIndex = value;
                    EnableTraversalButtons();
                    NotifyOfPropertyChange(() => SelectedFaultIndex);
                }
            }
        }

        /// <summary>
        /// When a fault is selected: the first entry enables only next, the last entry enables only
        /// previous, and any position between follows CanSave for both. The index-0 test runs
        /// first, so with a single fault, previous is off and next is on.
        /// </summary>
        public void EnableTraversalButtons()
        {
            if (_selectedFault != null)
            {
                if (SelectedFaultIndex == 0)
                {
                    PrevEnabled = false;
                    NextEnabled = true;
                }

                else if (SelectedFaultIndex == Faults.Count - 1)
                {
                    PrevEnabled = true;
                    NextEnabled = false;
                }
                else
                {
                    PrevEnabled = CanSave;
                    NextEnabled = CanSave;
                }
            }
        }
        /// <summary>
        /// Hands itself to the read adapter as its display, creates empty data holders, and
        /// subscribes to active-device changes.
        /// </summary>
        public FaultLogViewModel(IReadFaultLogAdapter readFaultLogAdapter, ISaveFaultLogAdapter saveFaultLogAdapter,
            ISystemLogWrapper logger, IDeviceConnectionBroker connection)
        {
            DisplayName = "Fault Log";
            m_ReadFaultLogAdapter = readFaultLogAdapter;
            m_SaveFaultLogAdapter = saveFaultLogAdapter;
            readFaultLogAdapter.Display = this;
            _logger = logger;
            DriveHistory = new DriveOperationalHistory();
            LogEntries = new List<InverterLogEntry>();
            Fsv = new InverterFaultLogScalingFactors();
            PumpHistory = new PumpOperationalHistory();
            Identity = new DriveIdentityInfo();
            FaultLogEntries = new List<FaultLogEntry>();
            // Goes through the setter, so the view is notified; later reads of Faults still
            // rebuild from LogEntries.
            Faults = new ObservableCollection<FaultLogEntryDisplay>();

            _connectionBroker = connection;
            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
        }

        public string Directory
        {
            get
            {
                return _directory;
            }

            set
            {
                _directory = value;
                NotifyOfPropertyChange(() => Directory);
            }
        }

        public string[] Report
        {
            get
            {
                return _report;
            }
            set
            {
                _report = value;
                NotifyOfPropertyChange(() => Report);
                // Text is derived from Report, so it is announced too.
                NotifyOfPropertyChange(() => Text);
            }
        }

        public string Text
        {
            get
            {
                if (Report != null)
                {
                    // Lines joined with the platform newline; a null Report reads as an empty
                    // string.
                    return string.Join(Environment.NewLine, Report);
                }
                return "";
            }
            set
            {
                _text = value;
                NotifyOfPropertyChange(() => Text);
            }
        }

        public string CurrentEntry
        {
            get
            {
                return _currentEntry;
            }
            set
            {
                _currentEntry = value;
                NotifyOfPropertyChange(() => CurrentEntry);
            }
        }

        public bool Running
        {
            get
            {
                return _running;
            }
            set
            {
                _running = value;
                NotifyOfPropertyChange(() => Running);
            }
        }

        public bool CanSave
        {
            get
            {
                return _canSave;
            }
            set
            {
                _canSave = value;
                // Announcing Faults makes bound views read it again, which rebuilds the list and
                // its button state.
                NotifyOfPropertyChange(() => Faults);
                NotifyOfPropertyChange(() => CanSave);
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

        public bool EnableComboBox
        {
            get
            {
                return _enableComboBox;
            }
            set
            {
                _enableComboBox = value;
                NotifyOfPropertyChange(() => EnableComboBox);
            }
        }

        /// <summary>
        /// Does nothing without an active device. Stops any running read, clears entries, report
        /// and buttons, then starts a read; an exception from the start is logged at error level
        /// with only its message. Faults is then built from whatever LogEntries holds once
        /// StartReadProcess returns, and the first fault, if any, is selected.
        /// </summary>
        public void ReadLog()
        {
            if (_activeDevice != null)
            {
                Stop();
                LogEntries.Clear();
                Running = true;
                CanSave = false;
                PrevEnabled = false;
                NextEnabled = false;
                CurrentEntry = string.Empty;
                Report = new string[] { };
                try
                {
                    m_ReadFaultLogAdapter.StartReadProcess();
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Error, ex.Message);
                }

                Faults = m_ReadFaultLogAdapter.SplitFaultLogReport(this.LogEntries);
                SelectedFault = Faults.FirstOrDefault();
                // If the index was already 0 the setter does nothing, so the buttons are not
                // recalculated here.
                SelectedFaultIndex = 0;
            }
        }

        public void Cancel()
        {
            m_ReadFaultLogAdapter.Cancel();
        }

        public bool PrevEnabled
        {
            get
            {
                return _prevEnabled;
            }
            set
            {
                _prevEnabled = value;
                NotifyOfPropertyChange(() => PrevEnabled);
            }
        }

        public bool NextEnabled
        {
            get
            {
                return _nextEnabled;
            }
            set
            {
                _nextEnabled = value;
                NotifyOfPropertyChange(() => NextEnabled);
            }
        }

        /// <summary>
        /// Moves back one entry unless already at the first; decrementing through the property runs
        /// EnableTraversalButtons, which runs again after selecting so the buttons also refresh
        /// when the index did not move.
        /// </summary>
        public void PrevFault()
        {
            if (SelectedFaultIndex > 0)
            {
                --SelectedFaultIndex;
                SelectedFault = Faults.ElementAt(SelectedFaultIndex);
            }
            EnableTraversalButtons();
            NotifyOfPropertyChange(() => SelectedFault);
            NotifyOfPropertyChange(() => SelectedFaultInformation);
        }

        /// <summary>
        /// Moves forward one entry while the index is below the last position, with the same button
        /// refresh as PrevFault.
        /// </summary>
        public void NextFault()
        {
            if (SelectedFaultIndex < Faults.Count - 1)
            {
                ++SelectedFaultIndex;
                SelectedFault = Faults.ElementAt(SelectedFaultIndex);
            }
            EnableTraversalButtons();
            NotifyOfPropertyChange(() => SelectedFault);
            NotifyOfPropertyChange(() => SelectedFaultInformation);
        }

        /// <summary>
        /// Any device change enables reading; a null device disables it and resets the controls.
        /// </summary>
        private void DeviceChangedHandler(DeviceData deviceData)
        {
            _activeDevice = deviceData;
            ReadEnabled = true;
            if (_activeDevice == null)
            {
                ReadEnabled = false;
                ResetControls();
            }
        }

        /// <summary>
        /// Cancels the adapter's read and clears report, entries, fault list and selection.
        /// LogEntries is cleared before Faults is read, so the list that getter rebuilds comes from
        /// the now-empty entries.
        /// </summary>
        private void ResetControls()
        {
            Cancel();
            Report = null;
            Text = string.Empty;
            LogEntries.Clear();
            Faults.Clear();
            SelectedFault = null;
            CanSave = false;
            PrevEnabled = false;
            NextEnabled = false;
        }

        /// <summary>
        /// Only when CanSave is set: reads the pump serial number from the read adapter and passes
        /// it with the joined report text to the save adapter.
        /// </summary>
        public void Save()
        {
            if (CanSave)
            {
                var pumpSerialNumber = m_ReadFaultLogAdapter.ReadPumpSerialNumber();
                m_SaveFaultLogAdapter.Save(this.Text, pumpSerialNumber);
            }
        }

        /// <summary>
        /// Marks the view as not running before asking the adapter to stop reading.
        /// </summary>
        public void Stop()
        {
            Running = false;
            m_ReadFaultLogAdapter.StopReadProcess();
        }
        /// <summary>
        /// Both adapters are set once in the constructor.
        /// </summary>
        private IReadFaultLogAdapter m_ReadFaultLogAdapter { get; }
        private ISaveFaultLogAdapter m_SaveFaultLogAdapter { get; }
        public List<FaultLogEntry> FaultLogEntries { get; set; }
    }
}
