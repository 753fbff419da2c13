/*
 * Declares bearing-conditioning control for the one device named in Setup, with awaitable and
 * blocking forms of start and stop. Status arrives as a ushort through the event; it is not a
 * return value of the request.
 */
using System;
using System.Threading.Tasks;

namespace CoreComponents.BoundaryInterfaces
{
    public interface IBearingConditioningGateway
    {
        event Action<ushort> OnBearingConditioningStatusAvailable;

        void Setup(uint deviceId, ushort deviceAddress, string deviceChannelName);

        Task StartBearingConditioningAsync();
        void StartBearingConditioning();

        Task StopBearingConditioningAsync();
        void StopBearingConditioning();

        void RequestBearingConditioningStatus();
    }
}
