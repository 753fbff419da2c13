namespace DeviceDataModel.FaultLog
{
    using System;
    using System.Text;

    /// <summary>
    /// Represents a decoded item retrieved from the drive fault log.
    /// </summary>
    public sealed class DecodedFaultLogItem
    {
        #region " Fields "
        #endregion

        #region " Constructors "

        /// <summary>
        /// Initializes a new instance of the <see cref="DecodedFaultLogItem"/> class, with no value.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        public DecodedFaultLogItem(string propertyName)
        {
            // With no value, ToString writes only the name; the hex and raw formatters throw for
            // this type.
            PropertyName = propertyName;
            ValueType = DecodedFaultLogItemValueType.NoValue;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DecodedFaultLogItem"/> class, having value of type 'ushort'.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public DecodedFaultLogItem(string propertyName, ushort value)
        {
            // Stored widened to int; RawValueUShort casts it back, so values 0 to 65535 survive
            // the round trip.
            this.PropertyName = propertyName;
            this.ValueType = DecodedFaultLogItemValueType.UShort;
            this.RawValue = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecodedFaultLogItem"/> class, having value of type 'int'.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public DecodedFaultLogItem(string propertyName, int value)
        {
            this.PropertyName = propertyName;
            this.ValueType = DecodedFaultLogItemValueType.Int;
            this.RawValue = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecodedFaultLogItem"/> class, having value of type 'System Status'.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="status">The (system) status.</param>
        internal DecodedFaultLogItem(string propertyName, DecodedFaultLogItemSystemStatus status)
        {
            this.PropertyName = propertyName;
            this.ValueType = DecodedFaultLogItemValueType.SystemStatus;
            // The status is kept as its int value, and SystemStatus casts it back. Only OK is told
            // apart when rendering; any other value prints SystemStatusNotOKValue.
            this.RawValue = (int)status;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecodedFaultLogItem"/> class, having value of type 'ushort' with corresponding scaled value.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        /// <param name="scaledValue">The scaled value corresponding to 'value'.</param>
        /// <param name="scaledValueUnit">
        /// The scaled value unit (optional). If specified, the underlying 'Format...' instance is expected to provide a format
        /// (<see cref="IDecodedFaultLogItemFormatter.ScaledValueFormat">ScaledValueFormat</see>) containing at least 5 characters and/or spaces.
        /// </param>
        public DecodedFaultLogItem(string propertyName, ushort value, double scaledValue, string scaledValueUnit)
        {
            // The unit is appended straight after the formatted number, so the format should end
            // in padding. The default "{0,5:0.00} " turns 3.5 with unit "A" into " 3.50 A".
            this.PropertyName = propertyName;
            this.ValueType = DecodedFaultLogItemValueType.UShort;
            this.RawValue = value;
            this.HasScaledValue = true;
            this.ScaledValue = scaledValue;
            this.ScaledValueUnit = scaledValueUnit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecodedFaultLogItem"/> class, having value of type 'int' with corresponding altenative display value.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        /// <param name="altDisplayValue">The alternative display value corresponding to 'value'.</param>
        public DecodedFaultLogItem(string propertyName, int value, string altDisplayValue)
        {
            // A non-empty alternative display value is shown in place of the number, but the hex
            // column still shows the raw value.
            this.PropertyName = propertyName;
            this.ValueType = DecodedFaultLogItemValueType.Int;
            this.RawValue = value;
            this.AltDisplayValue = altDisplayValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecodedFaultLogItem"/> class, having value of type 'ushort' with corresponding altenative display value.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        /// <param name="altDisplayValue">The alternative display value corresponding to 'value'.</param>
        public DecodedFaultLogItem(string propertyName, ushort value, string altDisplayValue)
        {
            this.PropertyName = propertyName;
            this.ValueType = DecodedFaultLogItemValueType.UShort;
            this.RawValue = value;
            this.AltDisplayValue = altDisplayValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecodedFaultLogItem"/> class, having value of type 'bool'.
        /// </summary>
        /// <param name="isSubProperty">Specifies whether it is a subproperty of another property.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public DecodedFaultLogItem(bool isSubProperty, string propertyName, bool value)
        {
            // Booleans are stored as 1 or 0 in RawValue, so the hex column prints them as 01 or 00
            // through ByteFormat.
            this.PropertyName = propertyName;
            this.IsSubProperty = isSubProperty;
            this.ValueType = DecodedFaultLogItemValueType.Boolean;
            this.RawValue = ConvertToInt(value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecodedFaultLogItem"/> class, having value of type 'int'.
        /// </summary>
        /// <param name="isSubProperty">Specifies whether it is a subproperty of another property.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value.</param>
        public DecodedFaultLogItem(bool isSubProperty, string propertyName, int value)
        {
            this.PropertyName = propertyName;
            this.IsSubProperty = isSubProperty;
            this.ValueType = DecodedFaultLogItemValueType.Int;
            this.RawValue = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DecodedFaultLogItem"/> class, having a display value only.
        /// </summary>
        /// <param name="isSubProperty">Specifies whether it is a subproperty of another property.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="displayValue">The display value.</param>
        public DecodedFaultLogItem(bool isSubProperty, string propertyName, string displayValue)
        {
            // A display-value item has no raw number. RawValue stays 0, and the hex and raw
            // formatters throw for it.
            this.PropertyName = propertyName;
            this.IsSubProperty = isSubProperty;
            this.ValueType = DecodedFaultLogItemValueType.DisplayValue;
            this.AltDisplayValue = displayValue;
        }

        #endregion

        #region " Properties - Basic/Raw "


        /// <summary>
        /// Gets the Default Formatter.
        /// </summary>
        public static IDecodedFaultLogItemFormatter DefaultFormatter { get; } = new DecodedFaultLogItemFormatter();


        /// <summary>
        /// Gets a value indicating whether the item is a sub-property of a property described in a previous item.
        /// </summary>
        public bool IsSubProperty { get; }

        /// <summary>
        /// Gets the property name.
        /// </summary>
        public string PropertyName { get; }

        /// <summary>
        /// Gets the item value type.
        /// </summary>
        internal DecodedFaultLogItemValueType ValueType { get; private set; }

        /// <summary>
        /// Gets the item raw value converted to an integer value.
        /// </summary>
        public int RawValue { get; }

        /// <summary>
        /// Gets the item raw value converted to a Boolean value.
        /// </summary>
        public bool RawValueBool
        {
            get
            {
                // Each typed accessor checks ValueType first, so reading a value as the wrong type
                // fails loudly and never reinterprets the int.
                if (ValueType != DecodedFaultLogItemValueType.Boolean)
                {
                    throw new InvalidOperationException("Cannot access property: The fault log item is not holding a raw value of boolean type.");
                }
                return ConvertToBool(RawValue);
            }
        }

        /// <summary>
        /// Gets the item raw value converted to an integer value.
        /// </summary>
        public int RawValueInt
        {
            get
            {
                // UShort values are accepted here as well, because they are also held in the int
                // RawValue.
                if ((ValueType != DecodedFaultLogItemValueType.Int) && (ValueType != DecodedFaultLogItemValueType.UShort))
                {
                    throw new InvalidOperationException("Cannot access property: The fault log item is not holding a raw value of type integer or ushort.");
                }
                return RawValue;
            }
        }

        /// <summary>
        /// Gets the item raw value converted to a ushort value.
        /// </summary>
        public ushort RawValueUShort
        {
            get
            {
                if (ValueType != DecodedFaultLogItemValueType.UShort)
                {
                    throw new InvalidOperationException("Cannot access property: The fault log item is not holding a raw value of type ushort.");
                }

                return (ushort)RawValue;
            }
        }

        /// <summary>
        /// Gets the item raw value converted to a system status value.
        /// </summary>
        internal DecodedFaultLogItemSystemStatus SystemStatus
        {
            get
            {
                if (ValueType != DecodedFaultLogItemValueType.SystemStatus)
                {
                    throw new InvalidOperationException("Cannot access property: The fault log item is not holding a system status value.");
                }

                return (DecodedFaultLogItemSystemStatus)RawValue;
            }
        }

        #endregion

        #region " Properties - Alt "

        /// <summary>
        /// Gets a value indicating whether a scaled value is available for the item.
        /// </summary>
        public bool HasScaledValue { get; }

        /// <summary>
        /// Gets the item raw value converted to a scaled value.
        /// </summary>
        public double ScaledValue { get; }

        /// <summary>
        /// Gets the unit of the scaled value.
        /// </summary>
        public string ScaledValueUnit { get; }

        /// <summary>
        /// Gets the alternative display value to use to display the item value.
        /// </summary>
        public string AltDisplayValue { get; }

        #endregion

        #region " Methods "

        /// <summary>
        /// Renders the decoded fault log item as a formatted string using the given formatter.
        /// </summary>
        /// <param name="format">The formatter.</param>
        /// <returns>String representing the current instance of the object.</returns>
        public string ToString(IDecodedFaultLogItemFormatter format)
        {
            // Column layout for one line: an optional indent, then the name, then the hex column
            // (top-level items only), then the value column. Each column is padded from the
            // current width of the line, so a long name pushes later fields out by a single
            // separator.
            if (format == null)
            {
                throw new ArgumentNullException(nameof(format));
            }

            var str = new StringBuilder();

            if (IsSubProperty && format.IndentSubproperties)
            {
                AppendTabsToColumn(str, format.UseTabs, format.TabSize, format.IndentSubpropertiesToColumn);
            }
            str.Append(GetFormattedPropertyName(format));

            // Stop after the name, because the value formatters below throw for NoValue.
            if (ValueType == DecodedFaultLogItemValueType.NoValue)
            {
                return str.ToString();
            }

            // Sub-properties skip the hex column. Top-level items put the hex value at
            // ColumnForSubpropertyHexValues, which is column 32 by default.
            if (!this.IsSubProperty)
            {
                AppendTabsToColumn(str, format.UseTabs, format.TabSize, format.ColumnForSubpropertyHexValues);
                str.Append(GetFormattedHexValue(format));
            }

            var targetColumn = IsSubProperty ? format.ColumnForSubpropertyRawValues : format.ColumnForRawValues;
            AppendTabsToColumn(str, format.UseTabs, format.TabSize, targetColumn);
            // All three display branches call the same method. It prefers AltDisplayValue over the
            // scaled value, so an item that has both shows the alternative text.
            if (ValueType == DecodedFaultLogItemValueType.DisplayValue)
            {
                str.Append(GetFormattedDisplayValue(format));
            }
            else if (this.HasScaledValue)
            {
                str.Append(GetFormattedDisplayValue(format));
            }
            else if (!string.IsNullOrEmpty(AltDisplayValue))
            {
                str.Append(GetFormattedDisplayValue(format));
            }
            else
            {
                str.Append(GetFormattedRawValue(format));
            }

            return str.ToString();
        }

        /// <summary>
        /// Returns the property name as a formatted string, using the given formatter.
        /// </summary>
        /// <param name="format">The formatter.</param>
        /// <returns>
        /// System.String that represents the specified the property name.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="format" /> is <see langword="null" />.</exception>
        public string GetFormattedPropertyName(IDecodedFaultLogItemFormatter format)
        {
            if (format == null)
            {
                throw new ArgumentNullException(nameof(format));
            }

            var propertyName = PropertyName;
            if (string.IsNullOrEmpty(propertyName))
            {
                return string.Empty;
            }

            return propertyName;
        }

        /// <summary>
        /// Returns the item value as a hex string formatted string, using the given formatter.
        /// </summary>
        /// <param name="format">The formatter.</param>
        /// <returns>System.String that represents the current item's hex value.</returns>
        /// <exception cref="InvalidOperationException">
        /// Cannot format value: This fault log item has no value.
        /// <para>- or -</para>
        /// Cannot format value: This fault log item has a display value only.
        /// </exception>
        /// <exception cref="ArgumentNullException"><paramref name="format" /> is <see langword="null" />.</exception>
        public string GetFormattedHexValue(IDecodedFaultLogItemFormatter format)
        {
            if (format == null)
            {
                throw new ArgumentNullException(nameof(format));
            }

            // DisplayValue items have no raw number, so they are rejected here, the same as
            // NoValue.
            if (ValueType == DecodedFaultLogItemValueType.NoValue)
            {
                throw new InvalidOperationException("Cannot format value: This fault log item has no value.");
            }
            if (ValueType == DecodedFaultLogItemValueType.DisplayValue)
            {
                throw new InvalidOperationException("Cannot format value: This fault log item has a display value only.");
            }

            string formattedHexValue = null;
            switch (ValueType)
            {
                case DecodedFaultLogItemValueType.Boolean:
                    formattedHexValue = string.Format(format.ByteFormat, RawValueBool ? 1 : 0);
                    break;

                case DecodedFaultLogItemValueType.Int:
                    formattedHexValue = string.Format(format.UIntFormat, RawValueInt);
                    break;

                case DecodedFaultLogItemValueType.UShort:
                    // The four hex digits are right-aligned into 8 characters, so a ushort such as
                    // 0x1A2B renders as "    1A2B". This lines up with the 8-digit UIntFormat
                    // output.
                    formattedHexValue = string.Format("{0,8}", string.Format(format.UShortHexFormat, RawValueUShort));
                    break;

                case DecodedFaultLogItemValueType.SystemStatus:
                    formattedHexValue = string.Format(format.UShortHexFormat, (ushort)this.RawValue);
                    break;

                default:
                    // This branch is reached only by value types outside the four listed above.
                    formattedHexValue = string.Format(format.UIntFormat, RawValue);
                    break;
            }

            return formattedHexValue;
        }

        /// <summary>
        /// Returns the item value as a formatted string, using the given formatter.
        /// </summary>
        /// <param name="format">The formatter.</param>
        /// <returns>
        /// System.String that represents the specified item value.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// Cannot format value: This fault log item has no value.
        /// <para>- or -</para>
        /// Cannot format value: This fault log item has a display value only.
        /// </exception>
        /// <exception cref="ArgumentNullException"><paramref name="format" /> is <see langword="null" />.</exception>
        public string GetFormattedRawValue(IDecodedFaultLogItemFormatter format)
        {
            if (format == null)
            {
                throw new ArgumentNullException(nameof(format));
            }

            if (ValueType == DecodedFaultLogItemValueType.NoValue)
            {
                throw new InvalidOperationException("Cannot format value: This fault log item has no value.");
            }
            if (ValueType == DecodedFaultLogItemValueType.DisplayValue)
            {
                throw new InvalidOperationException("Cannot format value: This fault log item has a display value only.");
            }

            string formattedDisplayValue = null;
            switch (ValueType)
            {
                case DecodedFaultLogItemValueType.Boolean:
                    if (RawValueBool)
                    {
                        formattedDisplayValue = format.BooleanTrueValue;
                    }
                    else
                    {
                        formattedDisplayValue = format.BooleanFalseValue;
                    }

                    break;

                case DecodedFaultLogItemValueType.Int:
                    formattedDisplayValue = string.Format(format.IntFormat, RawValueInt);
                    break;

                case DecodedFaultLogItemValueType.UShort:
                    formattedDisplayValue = string.Format(format.UShortFormat, RawValueUShort);
                    break;

                // The result stays null for any ValueType not handled in the cases below.
                case DecodedFaultLogItemValueType.SystemStatus:
                    if (this.SystemStatus == DecodedFaultLogItemSystemStatus.OK)
                    {
                        // SystemStatusNotOKValue has no default, so a non-OK status renders as
                        // null, which the caller then appends as nothing, unless the formatter
                        // sets it.
                        formattedDisplayValue = format.SystemStatusOKValue;
                    }
                    else
                    {
                        formattedDisplayValue = format.SystemStatusNotOKValue;
                    }

                    break;
            }

            return formattedDisplayValue;
        }

        /// <summary>
        /// Returns the item's scaled or alernative display value, using the given formatter.
        /// </summary>
        /// <param name="format">The formatter.</param>
        /// <returns>
        /// System.String that represents the specified item value.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// Neither a scaled value nor an alternative display value is available.
        /// </exception>
        /// <exception cref="ArgumentNullException"><paramref name="format" /> is <see langword="null" />.</exception>
        public string GetFormattedDisplayValue(IDecodedFaultLogItemFormatter format)
        {
            if (format == null)
            {
                throw new ArgumentNullException(nameof(format));
            }

            // The alternative text wins even when a scaled value is also present.
            if (!string.IsNullOrEmpty(AltDisplayValue))
            {
                return AltDisplayValue;
            }

            if (!this.HasScaledValue)
            {
                throw new InvalidOperationException("Cannot format display value: This fault log item has neither a scaled value nor an alternative display value.");
            }

            // The format itself pads the number. With no unit, the trailing padding is trimmed so
            // the line does not end in spaces.
            var displayValue = string.Format(format.ScaledValueFormat, ScaledValue);

            if (!string.IsNullOrEmpty(ScaledValueUnit))
            {
                displayValue += ScaledValueUnit;
            }
            else
            {
                displayValue = displayValue.TrimEnd();
            }

            return displayValue;
        }

        private static int ConvertToInt(bool value)
        {
            return value ? 1 : 0;
        }

        private static bool ConvertToBool(int value)
        {
            return value != 0;
        }

        /// <summary>
        /// Pads sb to toColumn. With tabs, it first uses tabs up to the last tab stop at or before
        /// the target and then finishes with spaces. For example, with a line width of 3, tab size
        /// 8 and target 20: one tab reaches column 16, then 4 spaces reach 20. If the line is
        /// already past the target, a single separator is added so the fields stay apart.
        /// </summary>
        private static void AppendTabsToColumn(StringBuilder sb, bool useTabs, int tabSize, int toColumn)
        {
            var lineLength = GetLineLength(sb, tabSize);
            if (lineLength == toColumn)
            {
                return;
            }

            if (lineLength > toColumn)
            {
                // We've overflowed... just inject a single tab or space
                if (useTabs)
                {
                    sb.Append('\t');
                }
                else
                {
                    sb.Append(' ');
                }
            }
            else
            {
                if (useTabs)
                {
                    var nearestTabColumn = tabSize * (toColumn / tabSize);
                    if (lineLength < nearestTabColumn)
                    {
                        // Current line length has not reached the last tab location, so we need to insert relevant tabs to reach the required column
                        var extraTabs = (int)Math.Ceiling((double)(nearestTabColumn - lineLength) / tabSize);
                        sb.Append('\t', extraTabs);
                        lineLength = nearestTabColumn;
                    }
                }

                // If by now the line length has still not reached the required column, inject the required number of spaces to do this
                if (lineLength < toColumn)
                {
                    sb.Append(' ', toColumn - lineLength);
                }
            }
        }

        /// <summary>
        /// Measures the display width of the whole builder, expanding each tab to the next multiple
        /// of tabSize. It assumes sb holds a single line. For "ab\tc" with tab size 8, "ab" is
        /// width 2, the tab takes it to 8, and "c" makes 9.
        /// </summary>
        private static int GetLineLength(StringBuilder sb, int tabSize)
        {
            var currentLine = sb.ToString();
            var lineLength = 0;

            // Process any existing tab characters to get the Line Length to date
            var previousPos = 0;
            while (true)
            {
                var nextPos = currentLine.IndexOf('\t', previousPos);
                if (nextPos == -1)
                {
                    break;
                }

                lineLength += nextPos - previousPos;
                // A tab always moves forward at least one column. At width 8 the next stop is 16,
                // not 8.
                lineLength = tabSize * (int)Math.Ceiling((lineLength + 1d) / tabSize);
                previousPos = nextPos + 1;
            }

            lineLength += (currentLine.Length - previousPos);
            return lineLength;
        }

        #endregion
    }
}
