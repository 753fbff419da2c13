namespace nST2.viewmodels
{
    /// <summary>
    /// The login dialog's view, shown in a window by the device panel.
    /// </summary>
    public interface IUserAccessDialogView
    {
    }
}
