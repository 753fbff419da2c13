/*
 * Alert display contract holding settable fault and warning counts.
 */
namespace nST2.viewmodels
{
    public interface IAlertDisplayViewModel
    {
        int FaultCount { get; set; }
        int WarningCount { get; set; }
    }
}
