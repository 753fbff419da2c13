/*
 * Interface for attaching a bearing conditioning display and for starting or stopping the cycle
 * asynchronously.
 */
using System.Threading.Tasks;
using InterfaceAdapters.Presenters;

namespace InterfaceAdapters.BearingConditioning
{
    public interface IBearingConditioningAdapter
    {
        void RegisterDisplay(IBearingConditioningDisplay display);

        Task StartBearingConditioningAsync();

        Task StopBearingConditioningAsync();
    }
}
