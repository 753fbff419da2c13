/*
 * Holds two observable parameter collections: ParameterSet of DisplayParameter rows and
 * FullParameterSet of DisplayParameterView rows.
 */
namespace InterfaceAdapters.Presenters
{
    using System.Collections.ObjectModel;
    
    public interface IParameterPresenter
    {
        ObservableCollection<DisplayParameter> ParameterSet { get; set; }

        ObservableCollection<DisplayParameterView> FullParameterSet { get; set; }
    }
}
