/*
 * Update configuration chooser contract that selects an item by integer index.
 */
namespace nST2.viewmodels
{
    public interface ISelectPumpUpdateConfigViewModel : ViewModelBase
    {
        void SelectItem(int index);
    }
}
