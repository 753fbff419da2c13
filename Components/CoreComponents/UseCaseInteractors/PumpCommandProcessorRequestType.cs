/*
 * Pump commands; NotSpecified is zero, so a default value holds no command, and the rest count up
 * from one.
 */
using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
    public enum PumpCommandProcessorRequestType
    {
        NotSpecified = 0,
        StartPump,
        StopPump,
        StandbyOff,
        StandbyOn,
        CloseVent
    }
}
