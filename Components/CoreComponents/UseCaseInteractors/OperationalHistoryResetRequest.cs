using DeviceDataModel;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// Which set of counters to reset, on which device.
    /// </summary>
    public class OperationalHistoryResetRequest
    {
        public ResetType Type { get; set; }

        public DeviceData ActiveDevice { get; set; }
    }
}
