/*
 * Groups a register number, two extra register numbers that default to 0, and the alert details
 * that belong to them.
 */
using System.Collections.Generic;

namespace DeviceDataModel.Alerts
{
    public class AlertsSpecificationData
    {
        public ushort Register { get; set; }

        public ushort ExtendedRegister1 { get; set; }

        public ushort ExtendedRegister2 { get; set; }

        public IEnumerable<AlertDetailsData> AlertDetails { get; set; }

        public AlertsSpecificationData(ushort register, ushort extendedRegister1 = 0, ushort extendedRegister2 = 0, IEnumerable<AlertDetailsData> alertDetails = null)
        {
            this.Register = register;

            this.ExtendedRegister1 = extendedRegister1;
            this.ExtendedRegister2 = extendedRegister2;
            // A null detail list becomes an empty one, so enumerating AlertDetails right after
            // construction never meets null; the setter can still assign null later.
            this.AlertDetails = alertDetails ?? new List<AlertDetailsData>();
        }
    }
}
