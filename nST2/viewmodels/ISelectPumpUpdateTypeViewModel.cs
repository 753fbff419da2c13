/*
 * Update type chooser contract: software-and-parameters or parameters-only updates, plus file
 * selections.
 */
namespace nST2.viewmodels
{
    public interface ISelectPumpUpdateTypeViewModel : ViewModelBase
    {
        void UpdateSoftwareAndParameters();
        void UpdateParameters();
        void SelectSoftware();
        void SelectParameterSet();
    }
}
