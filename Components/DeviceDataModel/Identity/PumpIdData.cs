namespace DeviceDataModel.Identity
{
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// Class to contain all of the pump ID information
    /// </summary>
    public class PumpIdData
    {
        /// <summary>
        /// Bootloader version information
        /// </summary>
        public SoftwareIdentifier Bootloader = new SoftwareIdentifier();

        /// <summary>
        /// Client/Customer interface software version information
        /// </summary>
        public SoftwareIdentifier ClientInterfaceSoftware = new SoftwareIdentifier();

        /// <summary>
        /// Client/Customer interface bootloader version information
        /// </summary>
        public SoftwareIdentifier ClientInterfaceBootloader = new SoftwareIdentifier();

        /// <summary>
        /// Control PCA Revision and Serial Number Information
        /// </summary>
        public HardwareIdentifier ControlPca = new HardwareIdentifier();

        /// <summary>
        /// Main pump software revision information
        /// </summary>
        public SoftwareIdentifier ControlSoftware = new SoftwareIdentifier();

        /// <summary>
        /// Motor drive electronic revision and serial information
        /// </summary>
        public HardwareIdentifier Drive = new HardwareIdentifier();

        /// <summary>
        /// Motor revision serial information
        /// </summary>
        public HardwareIdentifier Motor = new HardwareIdentifier();

        /// <summary>
        /// Identifier for the pump parameter set (software configuration)
        /// </summary>
        public SoftwareIdentifier ParameterSet = new SoftwareIdentifier();

        /// <summary>
        /// Power electronic revision and serial information
        /// </summary>
        public HardwareIdentifier PowerPca = new HardwareIdentifier();

        /// <summary>
        /// Main pumping mechanism revision and serial information
        /// </summary>
        public HardwareIdentifier Pump = new HardwareIdentifier();

        /// <summary>
        /// Creates a string containing all of the data values within this class to aid in debug
        /// </summary>
        /// <returns>Pump ID information in a string</returns>
        public override string ToString()
        {
            StringBuilder returnString = new StringBuilder();
            // GetFields() with no flags returns public fields only. Identity items added as
            // properties or non-public fields would not appear, and field order is not guaranteed
            // by reflection.
            FieldInfo[] allFields = GetType().GetFields();
            foreach (FieldInfo field in allFields)
            {
                returnString.Append(field.Name + ":");
                // Every public field must be non-null when this runs, otherwise ToString throws
                // NullReferenceException. Each line reads as, for example,
                // "Motor:Name=...,Description=...,Drawing=...,Serial=...".
                returnString.AppendLine(field.GetValue(this).ToString());
            }
            return returnString.ToString();
        }
    }
}
