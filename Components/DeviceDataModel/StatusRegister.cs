using System;
using System.ComponentModel;

namespace DeviceDataModel
{
    /// <summary>
    /// Statuses returned by nRVi, nXRi, nXDS and nEXT-P3.
    /// Taken from "2952.0002 Iss. 08 - RevoPAC Tech Ref manual", Table 4.9.
    /// </summary>
    [Flags]
    public enum StatusRegister
    {
        /// <summary>
        /// The Description text is the display label for each status. Because of the Flags
        /// attribute, a combined value can list several labels. Stopped's 0xFF includes every other
        /// bit, so any value containing all six lower bits also contains Stopped.
        /// </summary>
        [Description("No Info")]
        None = 0x00,
        [Description("Stopped")]
        Stopped = 0xFF,
        [Description("Decelerating")]
        Decelerating = 0x01,
        [Description("Accelerating")]
        Accelerating = 0x02,
        [Description("Standby")]
        Standby = 0x04,
        [Description("Normal")]
        Normal = 0x08,
        [Description("Above Ramp Speed")]
        AboveRampSpeed = 0x10,
        [Description("Above Overload Speed")]
        AboveOverloadSpeed = 0x20,
    }
}
