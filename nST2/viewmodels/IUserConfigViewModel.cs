/*
 * User configuration view model contract, exposing only a Close operation.
 */
namespace nST2.viewmodels
{
    public interface IUserConfigViewModel
    {
        void Close();
    }
}
