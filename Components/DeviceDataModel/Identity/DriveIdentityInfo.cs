namespace DeviceDataModel.Identity
{
    using System;
    using System.IO;

    /// <summary>
    /// Class to contain all of the drive ID information
    /// </summary>
    public sealed class DriveIdentityInfo
    {

        /// <summary>
        /// Gets or sets the parameter set.
        /// </summary>
        /// <value>
        /// The parameter set.
        /// </value>
        public DriveIdentityInfoItem ParameterSet { get; set; }

        /// <summary>
        /// Gets or sets the control software.
        /// </summary>
        /// <value>
        /// The control software.
        /// </value>
        public DriveIdentityInfoItem ControlSoftware { get; set; }

        /// <summary>
        /// Gets or sets the boot loader.
        /// </summary>
        /// <value>
        /// The boot loader.
        /// </value>
        public DriveIdentityInfoItem BootLoader { get; set; }

        /// <summary>
        /// Gets or sets the pump cartridge.
        /// </summary>
        /// <value>
        /// The pump cartridge.
        /// </value>
        public DriveIdentityInfoItem PumpCartridge { get; set; }

        /// <summary>
        /// Gets or sets the motor.
        /// </summary>
        /// <value>
        /// The motor.
        /// </value>
        public DriveIdentityInfoItem Motor { get; set; }

        /// <summary>
        /// Gets or sets the drive.
        /// </summary>
        /// <value>
        /// The drive.
        /// </value>
        public DriveIdentityInfoItem Drive { get; set; }

        /// <summary>
        /// Gets or sets the power PCA.
        /// </summary>
        /// <value>
        /// The power PCA.
        /// </value>
        public DriveIdentityInfoItem PowerPCA { get; set; }

        /// <summary>
        /// Gets or sets the control PCA.
        /// </summary>
        /// <value>
        /// The control PCA.
        /// </value>
        public DriveIdentityInfoItem ControlPCA { get; set; }

        /// <summary>
        /// Gets or sets the customer interface software.
        /// </summary>
        /// <value>
        /// The customer interface software.
        /// </value>
        public DriveIdentityInfoItem CustomerInterfaceSoftware { get; set; }

        /// <summary>
        /// Gets or sets the arm boot loader.
        /// </summary>
        /// <value>
        /// The arm boot loader.
        /// </value>
        public DriveIdentityInfoItem ArmBootLoader { get; set; }
    }

    /// <summary>
    /// Responsible for holding information regarding the drive identity and software
    /// </summary>
    public sealed class DriveIdentityInfoItem
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the drawing number.
        /// </summary>
        /// <value>The drawing number.</value>
        public string DrawingNumber { get; private set; }

        /// <summary>
        /// Gets the serial number or date.
        /// </summary>
        /// <value>The serial number or date.</value>
        public string SerialNumberOrDate { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveIdentityInfoItem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="drawingNumber">The drawing number.</param>
        /// <param name="serialNumberOrDate">The serial number or date.</param>
        public DriveIdentityInfoItem(string name, string description, string drawingNumber, string serialNumberOrDate)
        {
            // Each setter turns null into an empty string, so the four properties are never null
            // after construction.
            this.SetName(name);
            this.SetDescription(description);
            this.SetDrawingNumber(drawingNumber);
            this.SetSerialNumberOrDate(serialNumberOrDate);
        }

        /// <summary>
        /// Output details of this log file entry as text in an easy to understand manner
        /// </summary>
        /// <param name="output">Output stream to use</param>
        /// <param name="heading">Heading text to use</param>
        public void OutputValues(StreamWriter output, string heading)
        {
            // Checked before anything is written, so a null writer produces no partial output.
            if (output == null)
            {
                throw new ArgumentNullException("output");
            }
            // A null or empty heading omits the heading line, and only the four value lines are
            // written.
            if (!(string.IsNullOrEmpty(heading)))
            {
                // The heading line is 42 characters for headings up to 30 long. For "Motor" (5),
                // it is "---------- Motor " followed by 25 dashes: 11 + 5 + 1 + 25 = 42.
                int headingLength = heading.Length;
                // Math.Max stops the dash count going negative for headings over 30 characters. A
                // negative count would make the string constructor throw; such headings get no
                // trailing dashes instead.
                string headingTitle = "---------- " + heading + " " + new string('-', Math.Max(0, 30 - headingLength));
                output.WriteLine(headingTitle);
            }
            // Each label is padded with dots to 14 characters plus ": ", so all values start in
            // the same column. The writer is neither flushed nor closed here, because the caller
            // owns it.
            output.WriteLine("Name..........: " + Name);
            output.WriteLine("Description...: " + Description);
            output.WriteLine("Drawing.......: " + DrawingNumber);
            output.WriteLine("Date/Serial...: " + SerialNumberOrDate);
        }
        /// <summary>
        /// Sets the name.
        /// </summary>
        /// <param name="name">The name.</param>
        private void SetName(string name)
        {
            if (name == null) { name = string.Empty; }
            Name = name;
        }

        /// <summary>
        /// Sets the description.
        /// </summary>
        /// <param name="description">The description.</param>
        private void SetDescription(string description)
        {
            if (description == null) { description = string.Empty; }
            Description = description;
        }

        /// <summary>
        /// Sets the drawing number.
        /// </summary>
        /// <param name="drawingNumber">The drawing number.</param>
        private void SetDrawingNumber(string drawingNumber)
        {
            if (drawingNumber == null) { drawingNumber = string.Empty; }
            DrawingNumber = drawingNumber;
        }

        /// <summary>
        /// Sets the serial number or date.
        /// </summary>
        /// <param name="serialNumberOrDate">The serial number or date.</param>
        private void SetSerialNumberOrDate(string serialNumberOrDate)
        {
            if (serialNumberOrDate == null) { serialNumberOrDate = string.Empty; }
            SerialNumberOrDate = serialNumberOrDate;
        }
    }
}
