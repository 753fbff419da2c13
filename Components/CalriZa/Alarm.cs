/*
 * Callback signature carrying a device address and whether its alarm is now active.
 */
namespace CalriZa
{
    public delegate void Alarm(ushort address, bool alarmActive);
}
