/*
 * Names status register values; most are single-bit flags.
 */
namespace SolmeTor.Pump
{
    public enum StatusRegister
    {
        None = 0,
        /// <summary>
        /// Stopped sets all eight low bits.
        /// </summary>
        Stopped = 0xFF,
        Decelerating = 0x01,
        Accelerating = 0x02,

        Standby = 0x04,

        Normal = 0x08,

        AboveRampSpeed = 0x10,
        AboveOverloadSpeed = 0x20
    }
}
