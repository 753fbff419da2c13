/*
 * Shows a four-phase bearing conditioning indicator and forwards start and stop requests to the
 * adapter. The constructor registers this instance as the adapter's display. Setting
 * CurrentPhaseNumber lights the image for that phase and dims the other three, while tooltip text
 * comes straight from resource strings. Each image property raises a change notice only when its
 * value actually changes.
 */
namespace nST2.viewmodels
{
    using Caliburn.Micro;
    using ConnectionManagerInterfaces;
    using DeviceDataModel;
    using InterfaceAdapters.BearingConditioning;
    using InterfaceAdapters.Presenters;
    using System.Windows;

    public class BearingConditioningViewModel : Screen, IBearingConditioningViewModel, IBearingConditioningDisplay
    {
        /// <summary>
        /// Public field behind CurrentPhaseNumber; writing it directly skips the indicator update
        /// and change notice. It starts at 0, which matches the all-inactive images set by the
        /// field initializers.
        /// </summary>
        public int _currentPhaseNumber;
        private IBearingConditioningAdapter _adapter;

        /// <summary>
        /// Resource-backed and read-only, so there is no change notice; the text is fixed for the
        /// life of the instance.
        /// </summary>
        public string StartBearingConditioningTooltip
        {
            get => Resources.ResourceStrings.StartBearingConditioningText;
        }

        public string StopBearingConditioningTooltip
        {
            get => Resources.ResourceStrings.StopBearingConditioningText;
        }

        public string Phase1Tooltip
        {
            get => Resources.ResourceStrings.BearingConditioningPhase1Text;
        }

        public string Phase2Tooltip
        {
            get => Resources.ResourceStrings.BearingConditioningPhase2Text;
        }

        public string Phase3Tooltip
        {
            get => Resources.ResourceStrings.BearingConditioningPhase3Text;
        }

        public string Phase4Tooltip
        {
            get => Resources.ResourceStrings.BearingConditioningPhase4Text;
        }

        private string _phase1ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;

        public string Phase1ImageSource
        {
            get => _phase1ImageSource;
            set
            {
                // The equality guard means a phase change notifies only for images that switch.
                // Example: going from phase 2 to 3 raises notices for Phase2ImageSource and
                // Phase3ImageSource only.
                if (value != _phase1ImageSource)
                {
                    _phase1ImageSource = value;
                    NotifyOfPropertyChange(() => Phase1ImageSource);
                }
            }
        }

        private string _phase2ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;

        public string Phase2ImageSource
        {
            get => _phase2ImageSource;
            set
            {
                if (value != _phase2ImageSource)
                {
                    _phase2ImageSource = value;
                    NotifyOfPropertyChange(() => Phase2ImageSource);
                }
            }
        }

        private string _phase3ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;

        public string Phase3ImageSource
        {
            get => _phase3ImageSource;
            set
            {
                if (value != _phase3ImageSource)
                {
                    _phase3ImageSource = value;
                    NotifyOfPropertyChange(() => Phase3ImageSource);
                }
            }
        }

        private string _phase4ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;

        public string Phase4ImageSource
        {
            get => _phase4ImageSource;
            set
            {
                if (value != _phase4ImageSource)
                {
                    _phase4ImageSource = value;
                    NotifyOfPropertyChange(() => Phase4ImageSource);
                }
            }
        }

        /// <summary>
        /// Async void returns to the caller before the adapter finishes, so the caller can neither
        /// await completion nor catch the adapter's exceptions. ConfigureAwait(false) is harmless
        /// because no code runs after the await.
        /// </summary>
        public async void StartConditioning()
        {
            await _adapter.StartBearingConditioningAsync().ConfigureAwait(false);
        }

        public async void StopConditioning()
        {
            await _adapter.StopBearingConditioningAsync().ConfigureAwait(false);
        }

        public BearingConditioningViewModel(
            IBearingConditioningAdapter adapter)
        {
            _adapter = adapter;
            _adapter.RegisterDisplay(this);
        }

        public int CurrentPhaseNumber
        {
            get => _currentPhaseNumber;
            set
            {
                // Setting the same phase again does nothing, so the indicators are recalculated
                // only when the number changes.
                if (value != _currentPhaseNumber)
                {
                    _currentPhaseNumber = value;
                    UpdatePhaseIndicators(_currentPhaseNumber);
                    NotifyOfPropertyChange(() => CurrentPhaseNumber);
                }
            }
        }

        /// <summary>
        /// Exactly one of the four images is active for phases 1 to 4. Any other number, such as 0
        /// or 5, falls to the default case and shows all four as inactive.
        /// </summary>
        private void UpdatePhaseIndicators(int currentPhaseNumber)
        {
            switch (currentPhaseNumber)
            {
                case 1:
                    Phase1ImageSource = Resources.ResourceStrings.ActiveIndicatorImageSource;
                    Phase2ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    Phase3ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    Phase4ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    break;

                case 2:
                    Phase1ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    Phase2ImageSource = Resources.ResourceStrings.ActiveIndicatorImageSource;
                    Phase3ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    Phase4ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    break;

                case 3:
                    Phase1ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    Phase2ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    Phase3ImageSource = Resources.ResourceStrings.ActiveIndicatorImageSource;
                    Phase4ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    break;

                case 4:
                    Phase1ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    Phase2ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    Phase3ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
                    Phase4ImageSource = Resources.ResourceStrings.ActiveIndicatorImageSource;
                    break;

                default:
                    ResetPhaseIndicators();
                    break;
            }
        }

        /// <summary>
        /// Used for any phase number outside 1 to 4.
        /// </summary>
        private void ResetPhaseIndicators()
        {
            Phase1ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
            Phase2ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
            Phase3ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
            Phase4ImageSource = Resources.ResourceStrings.InactiveIndicatorImageSource;
        }
    }
}
