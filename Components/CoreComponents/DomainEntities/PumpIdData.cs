/*
 * Collects identity text for a pump's parts. HardwareIdentifier carries name, description, drawing
 * and serial number, and SoftwareIdentifier carries name, description, drawing and date.
 * PumpIdData holds five of each kind and prints one line per part.
 */
using System.Reflection;
using System.Text;

namespace CoreComponents.DomainEntities
{
    public class SoftwareIdentifier
    {
        public string Name = string.Empty;
        public string Description = string.Empty;
        public string DrawingNumber = string.Empty;
        public string Date = string.Empty;

        /// <summary>
        /// All fields start as string.Empty, and string.Format prints a null field as empty text,
        /// so the output always has all four labels.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name={0},Description={1},Drawing={2},Date={3}", Name, Description, DrawingNumber, Date);
        }
    }

    public class HardwareIdentifier
    {
        public string Name = string.Empty;
        public string Description = string.Empty;
        public string DrawingNumber = string.Empty;
        public string SerialNumber = string.Empty;

        public override string ToString()
        {
            return string.Format("Name={0},Description={1},Drawing={2},Serial={3}", Name, Description, DrawingNumber, SerialNumber);
        }
    }

    public class PumpIdData
    {
        public HardwareIdentifier ControlPca = new HardwareIdentifier();
        public HardwareIdentifier Drive = new HardwareIdentifier();
        public HardwareIdentifier Motor = new HardwareIdentifier();
        public HardwareIdentifier PowerPca = new HardwareIdentifier();
        public HardwareIdentifier Pump = new HardwareIdentifier();
        public SoftwareIdentifier Bootloader = new SoftwareIdentifier();
        public SoftwareIdentifier ControlSoftware = new SoftwareIdentifier();
        public SoftwareIdentifier ParameterSet = new SoftwareIdentifier();
        public SoftwareIdentifier ClientInterfaceSoftware = new SoftwareIdentifier();
        public SoftwareIdentifier ClientInterfaceBootloader = new SoftwareIdentifier();

        /// <summary>
        /// Each line is the field name, a colon, and that part's own ToString, such as
        /// Motor:Name=...,Serial=.... All ten fields start non-null, but if one is set to null,
        /// GetValue returns null and this method throws NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (FieldInfo prop in GetType().GetFields())
            {
                sb.Append(prop.Name + ":");
                sb.AppendLine(prop.GetValue(this).ToString());
            }

            return sb.ToString();
        }
    }
}
