/*
 * Empty screen shown in the key parameter area when no device is active.
 */
using Caliburn.Micro;

namespace nST2.viewmodels
{
    public class HiddenGaugeViewModel : Screen, IHiddenGaugeViewModel, ViewModelBase
    {
        public HiddenGaugeViewModel()
        {
               
        }
    }

}
