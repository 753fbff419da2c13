/*
 * Callback signature pairing a device address with the status register received from it.
 */
using DeviceDataModel;

namespace CalriZa
{
    public delegate void StatusReceived(ushort addresss, DeviceStatusRegister status);
}
