using SystemLogger.Common;

namespace DeviceDataModel
{
    /// <summary>
    /// Statuses returned by nRVi, nXRi, nXDS and nEXT-P3.
    /// Taken from "2952.0002 Iss. 08 - RevoPAC Tech Ref manual", Table 4.9.
    /// </summary>
    public enum DeviceStatusRegister
    {
        /// <summary>
        /// None is zero, so it means no status bit is set. Each other member has a single distinct
        /// bit, except Stopped. Stopped's 0xFF contains the bits of every other member, so a raw
        /// value of 0xFF matches Stopped and also every individual bit at once. This enum has no
        /// Flags attribute, unlike StatusRegister, which uses the same values.
        /// </summary>
        None = 0x00, // Stop bit is not set.
        /// <summary>
        /// This indicates inverter is stopped (not in reset). 
        /// This status will override all successive bits (except for power fail). 
        /// Stop Detected, which bit triggers immediate. 
        /// Standby status bit indicates inverter is stopped (reset). 
        /// Stop pin can also be used to indicate when to turn off airline supply. 
        /// The Stop bit is set whether it is powered or not. 
        /// The reason for the Stop may be indicated in the Trip or Warn bits.
        /// </summary>
        Stopped = 0xFF,
        /// <summary>
        /// Indicates the pump is slowing down.
        /// </summary>
        Decelerating = 0x01,
        /// <summary>
        /// Indicates the pump is running up.
        /// This will be difficult to determine at the beginning or end of the run-up ramps because the controller rate of change is linked to the ADC which does not always 
        /// change when actual motor speed changes (due to ADC resolution).The acceleration and deceleration may take some time to sporadically put out Normal bits.
        /// This also means that the pump will take some time to go to a run state.
        /// </summary>
        Accelerating = 0x02,
        /// <summary>
        /// Indicates pump is in standby.
        /// </summary>
        Standby = 0x04,
        /// <summary>
        /// Indicates inverter has stopped normally, i.e. no warnings or trips.
        /// </summary>
        Normal = 0x08,
        /// <summary>
        /// The pump has stopped normally from the Cut-in Speed (Base speed) due to reaching Ramp Speed (within Ramp Speed Band).
        /// </summary>
        AboveRampSpeed = 0x10,
        /// <summary>
        /// The pump has stopped normally from the Cut-in Speed (Base speed) due to reaching Overload Cut-back Speed (within Overload Speed Band).
        /// </summary>
        AboveOverloadSpeed = 0x20,
    }
}
