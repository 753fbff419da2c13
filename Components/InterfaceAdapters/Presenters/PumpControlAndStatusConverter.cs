using CoreComponents.DomainEntities;
using DeviceDataModel;

namespace InterfaceAdapters.Presenters
{
    /// <summary>
    /// Converts the existing domain status data into the presentation friendly status enumerations.
    /// Also redefines the existing pump status in terms of the allowable presentation values.
    /// </summary>
    public class PumpControlAndStatusConverter
    {
        /// <summary>
        /// Domain status register in, domain status object out, with no presentation mapping.
        /// </summary>
        public PumpStatusData ConvertStatus(DeviceStatusRegister statusRegister)
        {
            return new PumpStatusData((DriveStatus)statusRegister);
        }

        /// <summary>
        /// The result is passed straight to the presentation constructor, so the drive status must
        /// convert to PresentationStatusRegister.
        /// </summary>
        public PresentationPumpStatusData ConvertStatus(DriveStatus statusRegister)
        {
            return new PresentationPumpStatusData((PresentationStatusRegister)statusRegister);
        }
    }
}
