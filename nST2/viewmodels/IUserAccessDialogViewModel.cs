/*
 * Access dialog contract: selected AccessLevel and a bool-returning Login taking a password.
 */
using Access;

namespace nST2.viewmodels
{
    public interface IUserAccessDialogViewModel
    {
        AccessLevel SelectedLevel { get; set; }

        bool Login(string securePassword);
    }
}
