using InterfaceAdapters.PumpUpdate;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using nST2.Resources;
using InterfaceAdapters.Presenters;

namespace nST2.viewmodels
{
    /// <summary>
    /// Implements a view model to display the candidate update items and let the user select one before the update begins
    /// </summary>
    public class SelectPumpUpdateConfigViewModel : Screen, ISelectPumpUpdateConfigViewModel, ViewModelBase, IPumpUpdateConfigOptionsPresenter
    {
        private IPumpUpdaterAdapter _adapter;  // parent adapter
        private string _pumpUpdateInstructionText;

        /// <summary>
        /// Is used in binding to the view
        /// </summary>
        public ObservableCollection<PumpUpdateConfigDisplayItem> PumpUpdateItemOptions { get; set; }

        /// <summary>
        /// Sets the update choice text for a client interface software update
        /// </summary>
        public void SetupDisplayForClientInterfaceSoftwareUpdate()
        {
            PumpUpdateDescription = ResourceStrings.ClientInterfaceSoftwareUpdateOptionDescription;
        }

        /// <summary>
        /// Displays the firmware artifact selection screen
        /// </summary>
        public void SetupDisplayForFirmwareUpdate()
        {
            PumpUpdateDescription = ResourceStrings.FirmwareUpdateOptionDescription;
        }

        /// <summary>
        /// Displays the parameter set artifact selection screen
        /// </summary>
        public void SetupDisplayForParameterSetUpdate()
        {
            PumpUpdateDescription = ResourceStrings.ParameterSetUpdateOptionDescription;
        }
        /// <summary>
        /// Text that displays instructions to the operator for the selected update type
        /// </summary>
        public string PumpUpdateDescription
        {
            get => _pumpUpdateInstructionText;
            set
            {
                _pumpUpdateInstructionText = value;
                NotifyOfPropertyChange(() => PumpUpdateDescription);
            }
        }

        /// <summary>
        /// Controls the bold text on the parameter set option
        /// </summary>
        private bool _parameterSetForegroundColor = true;

        /// <summary>
        /// Gets or sets the parameter set foreground color.
        /// true = BOLD and false = REGULAR
        /// </summary>
        /// <value>
        /// The parameter set foreground color.
        /// </value>
        public bool ParameterSetForegroundColor
        {
            get => _parameterSetForegroundColor;
            set
            {
                _parameterSetForegroundColor = value;
                NotifyOfPropertyChange(() => ParameterSetForegroundColor);
            }
        }

        /// <summary>
        /// Loads the selection items into the UI.
        /// </summary>
        /// <param name="pumpUpdateItems">The list of candidate update items</param>
        public void ShowPumpUpdateDisplayItems(ICollection<PumpUpdateConfigDisplayItem> pumpUpdateItems)
        {
            // Earlier candidates are dropped, so each call replaces the list rather than adding to
            // it.
            PumpUpdateItemOptions.Clear();
            foreach (var item in pumpUpdateItems)
            {
                PumpUpdateItemOptions.Add(item);
            }
        }

        /// <summary>
        /// Sets up the field default values and required event callbacks
        /// </summary>
        /// <param name="adapter">Adapter controlling the parent pump update screen</param>
        public SelectPumpUpdateConfigViewModel(IPumpUpdaterAdapter adapter)
        {
            _adapter = adapter ?? throw new NullReferenceException("Pump adapter parameter is null in view model constructor");

            // Created before registering with the adapter, so the collection exists whenever
            // ShowPumpUpdateDisplayItems is called from then on.
            PumpUpdateItemOptions = new ObservableCollection<PumpUpdateConfigDisplayItem>();

            _adapter.AddConfigOptionsPresenter(this);
        }

        /// <summary>
        /// Passes the item selected by the user to the adapter
        /// </summary>
        /// <param name="index">The index of the item selected by the user</param>
        public void SelectItem(int index)
        {
            // An index outside the list, such as -1 when nothing is selected, is swallowed along
            // with any exception from the adapter. The selection is then silently ignored.
            try
            {
                PumpUpdateConfigDisplayItem item = PumpUpdateItemOptions[index];
                // The adapter receives the item's ID, not its position in the list.
                _adapter.SelectUpdateItem(item.ID);
            }
            catch { }
        }

        public int ItemSelectedIndex { get; set; }
    }
}
