/*
 * Wraps one raw device status word and tests its flash-mode bit.
 */
namespace PumpUpdater2
{
    public class DeviceStatus
    {
        private ushort value;

        public DeviceStatus(ushort value)
        {
            this.value = value;
        }

        internal bool IsFlashMode()
        {
            return (value & 0x800) == 0x800;
        }
    }
}
