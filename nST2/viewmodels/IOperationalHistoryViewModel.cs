/*
 * Operational history view contract: bindable pump and drive id parameter collections, a pump id
 * parameter length, Close, and GetParameterLength taking a string.
 */
using InterfaceAdapters.Presenters;
using System.Collections.ObjectModel;

namespace nST2.viewmodels
{
    public interface IOperationalHistoryViewModel
    {
        ObservableCollection<ParameterDisplayData> PumpIdParameterData { get; set; }
        ObservableCollection<ParameterDisplayData> DriveIdParameterData { get; set; }
        void Close();
        void GetParameterLength(string paramData);
        int PumpIdParamLength { get; set; }
    }
}
