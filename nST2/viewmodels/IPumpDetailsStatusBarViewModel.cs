/*
 * Status bar contract exposing bindable pump detail entries and a cache of displayed pump info.
 */
using System.Collections.ObjectModel;
using InterfaceAdapters.Presenters;

namespace nST2.viewmodels
{
    public interface IPumpDetailsStatusBarViewModel
    {
        ObservableCollection<DisplayPumpDetails> PumpDetails { get; set; }
        ObservableCollection<DisplayPumpInfo> DisplayPumpInfoCache { get; set; }
    }
}
