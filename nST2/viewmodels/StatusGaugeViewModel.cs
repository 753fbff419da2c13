/*
 * Holds the display state for gauges numbered 1 through 7, plus two group visibility flags, as
 * bindable properties, and hands itself to an adapter that drives them. Each property keeps a
 * backing field with a starting value. Its setter raises a property-change notification only when
 * the new value differs from the stored one, so the bound view refreshes only what changed. The
 * constructor wires the flow in a fixed order: it stores the adapter, registers this instance as a
 * presenter, and asks the adapter to load settings. It then starts monitoring and clears the
 * gauges through this instance.
 */
using System.Windows;
using System.Windows.Threading;
using InterfaceAdapters.KeyParamDisplay;
using InterfaceAdapters.Presenters;
using nST2.Resources;

namespace nST2.viewmodels
{
    /// <summary>
    /// Caliburn.Micro's Screen supplies NotifyOfPropertyChange. The display interface lets this
    /// same object be passed to the adapter wherever it expects a presenter or a display.
    /// </summary>
    public class StatusGaugeViewModel : Caliburn.Micro.Screen, IStatusGaugeViewModel, ViewModelBase, IStatusGaugeDisplay
    {
        /// <summary>
        /// Visibility is held as text that starts at "Visible", so every gauge shows on first
        /// render until a setter stores a different string for the view to bind.
        /// </summary>
        private string _gauge1Visibility = "Visible";
        public string Gauge1Visibility
        {
            // The getter returns the stored field with no conversion, so the view reads exactly
            // the text last assigned.
            get { return _gauge1Visibility; }
            set
            {
                // String comparison here is by value, so assigning "Visible" over "Visible" raises
                // no notification and the view does no needless update.
                if (value != _gauge1Visibility)
                {
                    _gauge1Visibility = value;
                    // The lambda names the property for Caliburn.Micro, which reads the member
                    // name from the expression. Renaming the property keeps this notification
                    // matched, which a literal name string would not do.
                    NotifyOfPropertyChange(() => Gauge1Visibility);
                }
            }
        }
        private string _gauge2Visibility = "Visible";
        public string Gauge2Visibility
        {
            get { return _gauge2Visibility; }
            set
            {
                if (value != _gauge2Visibility)
                {
                    _gauge2Visibility = value;
                    NotifyOfPropertyChange(() => Gauge2Visibility);
                }
            }
        }
        private string _gauge3Visibility = "Visible";
        public string Gauge3Visibility
        {
            get { return _gauge3Visibility; }
            set
            {
                if (value != _gauge3Visibility)
                {
                    _gauge3Visibility = value;
                    NotifyOfPropertyChange(() => Gauge3Visibility);
                }
            }
        }
        private string _gauge4Visibility = "Visible";
        public string Gauge4Visibility
        {
            get { return _gauge4Visibility; }
            set
            {
                if (value != _gauge4Visibility)
                {
                    _gauge4Visibility = value;
                    NotifyOfPropertyChange(() => Gauge4Visibility);
                }
            }
        }
        private string _gauge5Visibility = "Visible";
        public string Gauge5Visibility
        {
            get { return _gauge5Visibility; }
            set
            {
                if (value != _gauge5Visibility)
                {
                    _gauge5Visibility = value;
                    NotifyOfPropertyChange(() => Gauge5Visibility);
                }
            }
        }
        private string _gauge6Visibility = "Visible";
        public string Gauge6Visibility
        {
            get { return _gauge6Visibility; }
            set
            {
                if (value != _gauge6Visibility)
                {
                    _gauge6Visibility = value;
                    NotifyOfPropertyChange(() => Gauge6Visibility);
                }
            }
        }
        private string _gauge7Visibility = "Visible";
        public string Gauge7Visibility
        {
            get { return _gauge7Visibility; }
            set
            {
                if (value != _gauge7Visibility)
                {
                    _gauge7Visibility = value;
                    NotifyOfPropertyChange(() => Gauge7Visibility);
                }
            }
        }
        /// <summary>
        /// The group flags sit beside the per-gauge flags. Each is a separate field, so changing a
        /// group flag leaves the stored visibility of every single gauge as it was.
        /// </summary>
        private string _smallGaugesVisibility = "Visible";
        public string SmallGaugesVisibility
        {
            get { return _smallGaugesVisibility; }
            set
            {
                // This uses the same value-equality guard as the per-gauge flags, so setting
                // "Visible" while it is already "Visible" does nothing.
                if (value != _smallGaugesVisibility)
                {
                    _smallGaugesVisibility = value;
                    NotifyOfPropertyChange(() => SmallGaugesVisibility);
                }
            }
        }
        /// <summary>
        /// The medium group flag works like the small one and has its own field, so the two groups
        /// can be shown or hidden independently.
        /// </summary>
        private string _mediumGaugesVisibility = "Visible";
        public string MediumGaugesVisibility
        {
            get { return _mediumGaugesVisibility; }
            set
            {
                if (value != _mediumGaugesVisibility)
                {
                    _mediumGaugesVisibility = value;
                    NotifyOfPropertyChange(() => MediumGaugesVisibility);
                }
            }
        }
        /// <summary>
        /// Labels start as "Unassigned", so each gauge shows that caption until something assigns a
        /// label.
        /// </summary>
        private string _gauge1Label = "Unassigned";
        public string Gauge1Label
        {
            get { return _gauge1Label; }
            set
            {
                // A null label is accepted: null differs from "Unassigned", so it is stored and
                // notified like any other change.
                if (value != _gauge1Label)
                {
                    _gauge1Label = value;
                    NotifyOfPropertyChange(() => Gauge1Label);
                }
            }
        }
        private string _gauge2Label = "Unassigned";
        public string Gauge2Label
        {
            get { return _gauge2Label; }
            set
            {
                if (value != _gauge2Label)
                {
                    _gauge2Label = value;
                    NotifyOfPropertyChange(() => Gauge2Label);
                }
            }
        }
        private string _gauge3Label = "Unassigned";
        public string Gauge3Label
        {
            get { return _gauge3Label; }
            set
            {
                if (value != _gauge3Label)
                {
                    _gauge3Label = value;
                    NotifyOfPropertyChange(() => Gauge3Label);
                }
            }
        }
        private string _gauge4Label = "Unassigned";
        public string Gauge4Label
        {
            get { return _gauge4Label; }
            set
            {
                if (value != _gauge4Label)
                {
                    _gauge4Label = value;
                    NotifyOfPropertyChange(() => Gauge4Label);
                }
            }
        }
        private string _gauge5Label = "Unassigned";
        public string Gauge5Label
        {
            get { return _gauge5Label; }
            set
            {
                if (value != _gauge5Label)
                {
                    _gauge5Label = value;
                    NotifyOfPropertyChange(() => Gauge5Label);
                }
            }
        }
        private string _gauge6Label = "Unassigned";
        public string Gauge6Label
        {
            get { return _gauge6Label; }
            set
            {
                if (value != _gauge6Label)
                {
                    _gauge6Label = value;
                    NotifyOfPropertyChange(() => Gauge6Label);
                }
            }
        }
        private string _gauge7Label = "Unassigned";
        public string Gauge7Label
        {
            get { return _gauge7Label; }
            set
            {
                if (value != _gauge7Label)
                {
                    _gauge7Label = value;
                    NotifyOfPropertyChange(() => Gauge7Label);
                }
            }
        }
        /// <summary>
        /// Readings are stored as already-formatted text starting at "0.0". Any rounding happens
        /// before the setter, and the guard compares text, so "1.50" replacing "1.5" counts as a
        /// change and notifies.
        /// </summary>
        private string _gauge1Value = "0.0";
        public string Gauge1Value
        {
            get { return _gauge1Value; }
            set
            {
                if (value != _gauge1Value)
                {
                    _gauge1Value = value;
                    // Because the starting text is "0.0", a first reading that formats to "0.0"
                    // raises nothing, and the view keeps the value it bound at start.
                    NotifyOfPropertyChange(() => Gauge1Value);
                }
            }
        }
        private string _gauge2Value = "0.0";
        public string Gauge2Value
        {
            get { return _gauge2Value; }
            set
            {
                if (value != _gauge2Value)
                {
                    _gauge2Value = value;
                    NotifyOfPropertyChange(() => Gauge2Value);
                }
            }
        }
        private string _gauge3Value = "0.0";
        public string Gauge3Value
        {
            get { return _gauge3Value; }
            set
            {
                if (value != _gauge3Value)
                {
                    _gauge3Value = value;
                    NotifyOfPropertyChange(() => Gauge3Value);
                }
            }
        }
        private string _gauge4Value = "0.0";
        public string Gauge4Value
        {
            get { return _gauge4Value; }
            set
            {
                if (value != _gauge4Value)
                {
                    _gauge4Value = value;
                    NotifyOfPropertyChange(() => Gauge4Value);
                }
            }
        }
        private string _gauge5Value = "0.0";
        public string Gauge5Value
        {
            get { return _gauge5Value; }
            set
            {
                if (value != _gauge5Value)
                {
                    _gauge5Value = value;
                    NotifyOfPropertyChange(() => Gauge5Value);
                }
            }
        }
        private string _gauge6Value = "0.0";
        public string Gauge6Value
        {
            get { return _gauge6Value; }
            set
            {
                if (value != _gauge6Value)
                {
                    _gauge6Value = value;
                    NotifyOfPropertyChange(() => Gauge6Value);
                }
            }
        }
        private string _gauge7Value = "0.0";
        public string Gauge7Value
        {
            get { return _gauge7Value; }
            set
            {
                if (value != _gauge7Value)
                {
                    _gauge7Value = value;
                    NotifyOfPropertyChange(() => Gauge7Value);
                }
            }
        }
        /// <summary>
        /// Limits are whole numbers starting at 0. The setter takes any int, negative included, and
        /// does not compare it with the matching max range.
        /// </summary>
        private int _gauge1Limit = 0;
        public int Gauge1Limit
        {
            get { return _gauge1Limit; }
            set
            {
                // For ints the comparison is numeric, so setting Gauge1Limit to 0 at start raises
                // nothing because 0 is already stored.
                if (value != _gauge1Limit)
                {
                    _gauge1Limit = value;
                    NotifyOfPropertyChange(() => Gauge1Limit);
                }
            }
        }
        private int _gauge2Limit = 0;
        public int Gauge2Limit
        {
            get { return _gauge2Limit; }
            set
            {
                if (value != _gauge2Limit)
                {
                    _gauge2Limit = value;
                    NotifyOfPropertyChange(() => Gauge2Limit);
                }
            }
        }
        private int _gauge3Limit = 0;
        public int Gauge3Limit
        {
            get { return _gauge3Limit; }
            set
            {
                if (value != _gauge3Limit)
                {
                    _gauge3Limit = value;
                    NotifyOfPropertyChange(() => Gauge3Limit);
                }
            }
        }
        private int _gauge4Limit = 0;
        public int Gauge4Limit
        {
            get { return _gauge4Limit; }
            set
            {
                if (value != _gauge4Limit)
                {
                    _gauge4Limit = value;
                    NotifyOfPropertyChange(() => Gauge4Limit);
                }
            }
        }
        private int _gauge5Limit = 0;
        public int Gauge5Limit
        {
            get { return _gauge5Limit; }
            set
            {
                if (value != _gauge5Limit)
                {
                    _gauge5Limit = value;
                    NotifyOfPropertyChange(() => Gauge5Limit);
                }
            }
        }
        private int _gauge6Limit = 0;
        public int Gauge6Limit
        {
            get { return _gauge6Limit; }
            set
            {
                if (value != _gauge6Limit)
                {
                    _gauge6Limit = value;
                    NotifyOfPropertyChange(() => Gauge6Limit);
                }
            }
        }
        private int _gauge7Limit = 0;
        public int Gauge7Limit
        {
            get { return _gauge7Limit; }
            set
            {
                if (value != _gauge7Limit)
                {
                    _gauge7Limit = value;
                    NotifyOfPropertyChange(() => Gauge7Limit);
                }
            }
        }

        /// <summary>
        /// With no initializer, each max range starts at the int default of 0, equal to the
        /// starting limit, until something sets it.
        /// </summary>
        private int _gauge1MaxRange;
        public int Gauge1MaxRange
        {
            get { return _gauge1MaxRange; }
            set
            {
                // For example, setting Gauge1MaxRange to 100 from its starting 0 stores 100 and
                // raises one notification. Setting 100 again raises none.
                if (value != _gauge1MaxRange)
                {
                    _gauge1MaxRange = value;
                    NotifyOfPropertyChange(() => Gauge1MaxRange);
                }
            }
        }
        private int _gauge2MaxRange;
        public int Gauge2MaxRange
        {
            get { return _gauge2MaxRange; }
            set
            {
                if (value != _gauge2MaxRange)
                {
                    _gauge2MaxRange = value;
                    NotifyOfPropertyChange(() => Gauge2MaxRange);
                }
            }
        }
        private int _gauge3MaxRange;
        public int Gauge3MaxRange
        {
            get { return _gauge3MaxRange; }
            set
            {
                if (value != _gauge3MaxRange)
                {
                    _gauge3MaxRange = value;
                    NotifyOfPropertyChange(() => Gauge3MaxRange);
                }
            }
        }
        private int _gauge4MaxRange;
        public int Gauge4MaxRange
        {
            get { return _gauge4MaxRange; }
            set
            {
                if (value != _gauge4MaxRange)
                {
                    _gauge4MaxRange = value;
                    NotifyOfPropertyChange(() => Gauge4MaxRange);
                }
            }
        }
        private int _gauge5MaxRange;
        public int Gauge5MaxRange
        {
            get { return _gauge5MaxRange; }
            set
            {
                if (value != _gauge5MaxRange)
                {
                    _gauge5MaxRange = value;
                    NotifyOfPropertyChange(() => Gauge5MaxRange);
                }
            }
        }
        private int _gauge6MaxRange;
        public int Gauge6MaxRange
        {
            get { return _gauge6MaxRange; }
            set
            {
                if (value != _gauge6MaxRange)
                {
                    _gauge6MaxRange = value;
                    NotifyOfPropertyChange(() => Gauge6MaxRange);
                }
            }
        }
        private int _gauge7MaxRange;
        public int Gauge7MaxRange
        {
            get { return _gauge7MaxRange; }
            set
            {
                if (value != _gauge7MaxRange)
                {
                    _gauge7MaxRange = value;
                    NotifyOfPropertyChange(() => Gauge7MaxRange);
                }
            }
        }


        /// <summary>
        /// Intervals are ushort, so they range from 0 to 65535, starting at 0. An int caller must
        /// convert explicitly, because int does not convert implicitly to ushort.
        /// </summary>
        private ushort _gauge1Interval;
        public ushort Gauge1Interval
        {
            get { return _gauge1Interval; }
            set
            {
                // Both sides are promoted to int for the comparison, which gives the same result
                // as comparing the ushort values directly.
                if (value != _gauge1Interval)
                {
                    _gauge1Interval = value;
                    NotifyOfPropertyChange(() => Gauge1Interval);
                }
            }
        }
        private ushort _gauge2Interval;
        public ushort Gauge2Interval
        {
            get { return _gauge2Interval; }
            set
            {
                if (value != _gauge2Interval)
                {
                    _gauge2Interval = value;
                    NotifyOfPropertyChange(() => Gauge2Interval);
                }
            }
        }
        private ushort _gauge3Interval;
        public ushort Gauge3Interval
        {
            get { return _gauge3Interval; }
            set
            {
                if (value != _gauge3Interval)
                {
                    _gauge3Interval = value;
                    NotifyOfPropertyChange(() => Gauge3Interval);
                }
            }
        }
        private ushort _gauge4Interval;
        public ushort Gauge4Interval
        {
            get { return _gauge4Interval; }
            set
            {
                if (value != _gauge4Interval)
                {
                    _gauge4Interval = value;
                    NotifyOfPropertyChange(() => Gauge4Interval);
                }
            }
        }
        private ushort _gauge5Interval;
        public ushort Gauge5Interval
        {
            get { return _gauge5Interval; }
            set
            {
                if (value != _gauge5Interval)
                {
                    _gauge5Interval = value;
                    NotifyOfPropertyChange(() => Gauge5Interval);
                }
            }
        }
        private ushort _gauge6Interval;
        public ushort Gauge6Interval
        {
            get { return _gauge6Interval; }
            set
            {
                if (value != _gauge6Interval)
                {
                    _gauge6Interval = value;
                    NotifyOfPropertyChange(() => Gauge6Interval);
                }
            }
        }
        private ushort _gauge7Interval;
        public ushort Gauge7Interval
        {
            get { return _gauge7Interval; }
            set
            {
                if (value != _gauge7Interval)
                {
                    _gauge7Interval = value;
                    NotifyOfPropertyChange(() => Gauge7Interval);
                }
            }
        }

        /// <summary>
        /// Only gauges 3 through 7 have a size property. Gauges 3, 4 and 5 start at "90", and
        /// gauges 6 and 7 start at "140", all stored as text for the view to bind.
        /// </summary>
        private string _gauge3Size = "90";
        public string Gauge3Size
        {
            get { return _gauge3Size; }
            set
            {
                // Sizes are compared as text, so "90" and "90.0" count as different values, and
                // assigning the second would raise a notification.
                if (value != _gauge3Size)
                {
                    _gauge3Size = value;
                    NotifyOfPropertyChange(() => Gauge3Size);
                }
            }
        }


        private string _gauge4Size = "90";
        public string Gauge4Size
        {
            get { return _gauge4Size; }
            set
            {
                if (value != _gauge4Size)
                {
                    _gauge4Size = value;
                    NotifyOfPropertyChange(() => Gauge4Size);
                }
            }
        }


        private string _gauge5Size = "90";
        public string Gauge5Size
        {
            get { return _gauge5Size; }
            set
            {
                if (value != _gauge5Size)
                {
                    _gauge5Size = value;
                    NotifyOfPropertyChange(() => Gauge5Size);
                }
            }
        }


        /// <summary>
        /// "140" for gauges 6 and 7 is the only size default that differs from the "90" used by
        /// gauges 3 to 5.
        /// </summary>
        private string _gauge6Size = "140";
        public string Gauge6Size
        {
            get { return _gauge6Size; }
            set
            {
                if (value != _gauge6Size)
                {
                    _gauge6Size = value;
                    NotifyOfPropertyChange(() => Gauge6Size);
                }
            }
        }


        private string _gauge7Size = "140";
        public string Gauge7Size
        {
            get { return _gauge7Size; }
            set
            {
                if (value != _gauge7Size)
                {
                    _gauge7Size = value;
                    NotifyOfPropertyChange(() => Gauge7Size);
                }
            }
        }


        /// <summary>
        /// Label font sizes exist only for gauges 3 through 7, the same gauges that have a size
        /// property. Each starts at "11" as text.
        /// </summary>
        private string _gauge3LabelFontSize = "11";
        public string Gauge3LabelFontSize
        {
            get { return _gauge3LabelFontSize; }
            set
            {
                if (value != _gauge3LabelFontSize)
                {
                    _gauge3LabelFontSize = value;
                    NotifyOfPropertyChange(() => Gauge3LabelFontSize);
                }
            }
        }

        private string _gauge4LabelFontSize = "11";
        public string Gauge4LabelFontSize
        {
            get { return _gauge4LabelFontSize; }
            set
            {
                if (value != _gauge4LabelFontSize)
                {
                    _gauge4LabelFontSize = value;
                    NotifyOfPropertyChange(() => Gauge4LabelFontSize);
                }
            }
        }

        private string _gauge5LabelFontSize = "11";
        public string Gauge5LabelFontSize
        {
            get { return _gauge5LabelFontSize; }
            set
            {
                if (value != _gauge5LabelFontSize)
                {
                    _gauge5LabelFontSize = value;
                    NotifyOfPropertyChange(() => Gauge5LabelFontSize);
                }
            }
        }
        private string _gauge6LabelFontSize = "11";
        public string Gauge6LabelFontSize
        {
            get { return _gauge6LabelFontSize; }
            set
            {
                if (value != _gauge6LabelFontSize)
                {
                    _gauge6LabelFontSize = value;
                    NotifyOfPropertyChange(() => Gauge6LabelFontSize);
                }
            }
        }
        private string _gauge7LabelFontSize = "11";
        public string Gauge7LabelFontSize
        {
            get { return _gauge7LabelFontSize; }
            set
            {
                // Like every other label-font setter, this one notifies only on a textual change,
                // so "11" replacing "11" is ignored.
                if (value != _gauge7LabelFontSize)
                {
                    _gauge7LabelFontSize = value;
                    NotifyOfPropertyChange(() => Gauge7LabelFontSize);
                }
            }
        }


        #region private members

        /// <summary>
        /// The constructor sets this field once, and it is never reassigned. The same adapter both
        /// receives this instance as a presenter and is told to start monitoring.
        /// </summary>
        private readonly IStatusGaugeAdapter _adapter;

        #endregion
        /// <summary>
        /// Registration comes first, so this instance is already known to the adapter when settings
        /// load and monitoring starts.
        /// </summary>
        public StatusGaugeViewModel(IStatusGaugeAdapter adapter)
        {
            _adapter = adapter;

            // The null-conditional calls skip registration and settings loading when no adapter is
            // passed.
            _adapter?.AddPresenter(this);
            _adapter?.LoadGaugeSettings();

            // Monitoring starts only after registration and settings loading. Clearing follows as
            // the final step, with this instance passed directly as its target.
            _adapter.StartUpdateMonitoring();
            _adapter.ClearGauges(this);
        }
    }
}
