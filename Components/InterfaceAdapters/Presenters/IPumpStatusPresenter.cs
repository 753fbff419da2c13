/*
 * Defines pump status flags, each with a display description, and a presenter that receives status
 * updates and alarm state.
 */
namespace InterfaceAdapters.Presenters
{
    using CoreComponents.DomainEntities;
    using System;

    [Flags]
    public enum PresentationStatusRegister
    {
        [System.ComponentModel.Description("No Info")]
        None = 0x0,
        /// <summary>
        /// Stopped is 0xFF, so all eight low bits are set and it overlaps every other flag: a
        /// Stopped value passes HasFlag for Decelerating, Normal or any other state, while
        /// HasFlag(Stopped) is true only when all eight bits are set.
        /// </summary>
        [System.ComponentModel.Description("Stopped")]
        Stopped = 0xFF,
        [System.ComponentModel.Description("Decelerating")]
        Decelerating = 0x01,
        [System.ComponentModel.Description("Accelerating")]
        Accelerating = 0x02,
        [System.ComponentModel.Description("Standby")]
        Standby = 0x04,
        [System.ComponentModel.Description("Normal")]
        Normal = 0x08,
        [System.ComponentModel.Description("Above Ramp Speed")]
        AboveRampSpeed = 0x10,
        [System.ComponentModel.Description("Above Overload Speed")]
        AboveOverloadSpeed = 0x20,
    }

    public interface IPumpStatusPresenter
    {
        void StatusUpdateAvailable(PresentationPumpStatusData status);

        void AlarmSetState(bool active);
    }
}
