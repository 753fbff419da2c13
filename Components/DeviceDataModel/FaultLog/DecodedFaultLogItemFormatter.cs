namespace DeviceDataModel.FaultLog
{
    using System;

    /// <summary>
    /// Represents a decoded fault log item formatter, which may be used to format <see cref="DecodedFaultLogItem">DecodedFaultLogItem</see> instances.
    /// </summary>
    /// <seealso cref="DecodedFaultLogItem" />
    /// <seealso cref="IDecodedFaultLogItemFormatter" />
    public class DecodedFaultLogItemFormatter : IDecodedFaultLogItemFormatter, ICloneable
    {
        #region " Constructors "
        #endregion

        #region " IDecodedFaultLogItemFormatter - Properties "

        /// <summary>
        /// Gets or sets the String representation of the Boolean value false.
        /// </summary>
        public string BooleanFalseValue { get; set; } = "False";

        /// <summary>
        /// Gets or sets the String representation of the Boolean value true.
        /// </summary>
        public string BooleanTrueValue { get; set; } = "True";

        /// <summary>
        /// Gets or sets the format string for an int value. 
        /// </summary>
        public string IntFormat { get; set; } = "{0}";

        /// <summary>
        /// Gets or sets the format string for a ushort value.
        /// </summary>
        public string UShortFormat { get; set; } = "{0:X4}";

        /// <summary>
        /// Gets the format string for a ushort value containing hex characters.
        /// </summary>
        public string UShortHexFormat { get; } = "{0:X4}";

        /// <summary>
        /// Gets or sets the String representation of the SystemStatus value OK.
        /// </summary>
        public string SystemStatusOKValue { get; set; } = "OK";

        /// <summary>
        /// Gets or sets the String representation of the SystemStatus value NotOK.
        /// </summary>
        public string SystemStatusNotOKValue { get; set; }

        #endregion

        #region " Properties - Alt "

        /// <summary>
        /// Gets or sets the format string for the 'scaled value', if available.
        /// </summary>
        public string ScaledValueFormat { get; set; } = "{0,5:0.00} ";

        /// <summary>
        /// Gets or sets a value indicating whether tabs (rather than spaces) are to be used for column and line alignment.
        /// </summary>
        public bool UseTabs { get; set; }

        /// <summary>
        /// Gets or sets the tab size, if tabs are used for column and line alignment.
        /// </summary>
        public int TabSize { get; set; } = 8;

        /// <summary>
        /// Gets or sets a value indicating whether fault log sub-properties are to be indented. 
        /// Sub-properties are fromatted using <see cref="IndentSubpropertiesToColumn"/>, 
        /// <see cref="ColumnForSubpropertyRawValues"/> and <see cref="ColumnForSubpropertyHexValues"/>.
        /// </summary>
        public bool IndentSubproperties { get; set; } = true;

        /// <summary>
        /// Gets or sets the indent subproperties to column. Applies only if <see cref="IndentSubproperties"/> is set to true.
        /// </summary>
        public int IndentSubpropertiesToColumn { get; set; } = 8;

        /// <summary>
        /// Gets or sets the column to display the value of a fault log subproperty. 
        /// </summary>
        public int ColumnForSubpropertyRawValues { get; set; } = 52;

        /// <summary>
        /// Gets or sets the column to display the hex representation of the fault log subproperty.
        /// </summary>
        public int ColumnForSubpropertyHexValues { get; set; } = 32;

        /// <summary>
        /// Gets or sets the column to display the fault log text item.
        /// </summary>
        public int ColumnForDisplayValues { get; set; } = 42;

        /// <summary>
        /// Gets or sets the column to display the value of a fault log item.
        /// </summary>
        /// <remarks>
        /// Note that this is a synonym for ColumnForDisplayValues.
        /// </remarks>
        public int ColumnForRawValues
        {
            // This shares storage with ColumnForDisplayValues, so setting either one changes both.
            get => ColumnForDisplayValues;
            set => ColumnForDisplayValues = value;
        }

        /// <summary>
        /// Gets or sets the format string for a byte value.
        /// </summary>
        public string ByteFormat { get; set; } = "{0:X2}";

        /// <summary>
        /// Gets or sets the format string for an unsigned int value.
        /// </summary>
        public string UIntFormat { get; set; } = "{0:X8}";

        #endregion

        #region " ICloneable Implementation "

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            // UShortHexFormat is get-only and is not copied, so a clone always has its default
            // value.
            return new DecodedFaultLogItemFormatter
            {
                BooleanFalseValue = this.BooleanFalseValue,
                BooleanTrueValue = this.BooleanTrueValue,
                IntFormat = this.IntFormat,
                UShortFormat = this.UShortFormat,
                SystemStatusOKValue = this.SystemStatusOKValue,
                SystemStatusNotOKValue = this.SystemStatusNotOKValue,
                ScaledValueFormat = this.ScaledValueFormat,
                UseTabs = this.UseTabs,
                TabSize = this.TabSize,
                IndentSubproperties = this.IndentSubproperties,
                IndentSubpropertiesToColumn = this.IndentSubpropertiesToColumn,
                ColumnForSubpropertyRawValues = this.ColumnForSubpropertyRawValues,
                ColumnForRawValues = this.ColumnForRawValues,
                ColumnForDisplayValues = this.ColumnForDisplayValues,
                ColumnForSubpropertyHexValues = this.ColumnForSubpropertyHexValues,
                UIntFormat = this.UIntFormat,
                ByteFormat = this.ByteFormat
            };
        }

        #endregion
    }
}
