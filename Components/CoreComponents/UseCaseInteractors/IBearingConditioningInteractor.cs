/*
 * Declares asynchronous start and stop of bearing conditioning, with integer status delivered to a
 * registered handler.
 */
using System.Threading.Tasks;
using System;

namespace CoreComponents.UseCaseInteractors
{
    public interface IBearingConditioningInteractor
    {
        Task StartBearingConditioningAsync();
        Task StopBearingConditioningAsync();
        void RegisterStatusDataHandler(Action<int> statusDataHandler);
    }
}
