/*
 * Parameter view contract with two bindable collections: the displayed set and the full set.
 */
using InterfaceAdapters.Presenters;
using System.Collections.ObjectModel;

namespace nST2.viewmodels
{
    public interface IParameterViewModel
    {
        ObservableCollection<DisplayParameter> ParameterSet { get; set; }
        ObservableCollection<DisplayParameterView> FullParameterSet { get; set; }
    }
}
