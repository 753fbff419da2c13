/*
 * Device list contract with argument-free Select, DisplayToolTip and DisconnectDevice actions.
 */
namespace nST2.viewmodels
{
    public interface IShowDevicesViewModel : ViewModelBase
    {
        void Select();
        void DisplayToolTip();
        void DisconnectDevice();
    }
}
