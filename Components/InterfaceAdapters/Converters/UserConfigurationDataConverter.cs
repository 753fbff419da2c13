/*
 * Converts user configuration registers to display text and display values back to raw numbers.
 * ConvertDataToDisplayFormat looks up the parameter metadata by name through the injected app
 * settings and then chooses ASCII, enumeration or numeric formatting. Numeric values combine all
 * registers with the first one most significant, then apply any scale factor and rounding.
 */
namespace InterfaceAdapters.Converters
{
    using ConfigurationSettingsInterfaces;
    using DeviceDataModel;
    using System;
    using System.Text.RegularExpressions;

    public class UserConfigurationDataConverter
    {
        private IAppSettingsConfig _appConfig;
        public UserConfigurationDataConverter(IAppSettingsConfig appConfig)
        {
            _appConfig = appConfig;
        }

        public double CalculateDefaultDataPercentage(double value, double maxValue)
        {
            return ((value / maxValue) * 100);
        }

        /// <summary>
        /// Converts string value from data in the form of an ushort value and a ushort max value.
        /// Returns result in a string format of value/max value (i.e '58 %')
        /// </summary>
        /// <param name="value"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public string ConvertDataToPercentageText(ushort value, ushort maxValue)
        {
            // The result matches the operational history version except that a space comes before
            // the sign, so 58 of 100 gives "58 %".
            int percentageValue = (int)Math.Round(CalculateDefaultDataPercentage(value, maxValue));

            return $"{percentageValue} %";
        }

        /// <summary>
        /// Extracts integer value from string that contained numeric and non-numeric characters
        /// </summary>
        /// <param name="text"></param>
        public int ExtractNumericValueFromText(string text)
        {
            // Empty text gives 0; null text throws at Length. Every non-digit is removed, so "58
            // %" gives 58, "-5" gives 5 and "1.5" gives 15. Text with no digits leaves an empty
            // string, and Convert.ToInt32 then throws FormatException.
            if (text.Length < 1)
            {
                return 0;
            }
            return Convert.ToInt32(Regex.Replace(text, @"[^\d]", ""));
        }

        public ushort ConvertPercentageToRawValue(double percentage, ushort maxRawValue)
        {
            // Example: 58 percent of a maximum of 1000 gives 10 * 58 = 580. Halves are rounded to
            // even before the cast.
            return (ushort)Math.Round((maxRawValue / 100d) * percentage);
        }

        private ulong CombineRegisters(ushort[] rawData)
        {
            ulong combined = 0;
            foreach (ushort register in rawData)
            {
                // The first register ends up most significant, so {0x0001, 0x0002} gives
                // 0x00010002 = 65538. Beyond four registers, the earliest ones are shifted out of
                // the 64-bit value.
                combined = (combined << 16) | register;
            }
            return combined;
        }

        private ushort RealToQ15(float value, float fsv)
        {
            // Example: 0.5 with fsv 1 gives 16384. Convert.ToUInt16 rounds to the nearest integer
            // and throws OverflowException outside 0 to 65535.
            return Convert.ToUInt16((float)(value * (short.MaxValue + 1)) / (float)fsv);
        }

        public string ConvertDataToDisplayFormat(string userConfigItem, ushort[] userConfigData)
        {
            string toRet = string.Empty;
            ParameterMetaData pDescriptor = _appConfig.GetParameterMetaData(userConfigItem);
            switch (pDescriptor.TypeDescriptor)
            {
                case DataDescriptorType.STRING:
                    toRet = GetASCIIEncodedFromArray(userConfigData);
                    break;
                case DataDescriptorType.ENUMERATION:
                    toRet = pDescriptor.GetDescription(userConfigData[0]);
                    break;
                case DataDescriptorType.NUMERIC:
                default:
                    toRet = ConvertRawNumericDataToText(userConfigData, pDescriptor);
                    if (!string.IsNullOrEmpty(pDescriptor.Units))
                    {
                        toRet = toRet + " " + pDescriptor.Units;
                    }
                    break;
            }
            return toRet;
        }

        private string GetASCIIEncodedFromArray(ushort[] rawData)
        {
            byte[] byteData = new byte[((rawData.GetUpperBound(0) + 1) * 2)];

            try
            {
                Common.ByteArrayConverter.FromArrayU16(rawData, byteData, 0, true);
                Array.Reverse(byteData);

                byte[] tmpData = new byte[rawData.Length * 2];
                Common.ByteArrayConverter.FromArrayU16(rawData, tmpData, 0, true);
                return System.Text.Encoding.ASCII.GetString(tmpData);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Converts numeric data to display text
        /// </summary>
        /// <param name="rawData"></param>
        /// <returns></returns>
        private string ConvertRawNumericDataToText(ushort[] rawData, ParameterMetaData metaData)
        {
            string sNewValue = string.Empty;

            int size = rawData.Length;

            if (size == 1)
            {
                sNewValue = string.Format("{0}", rawData[0]);
            }
            else if (size != 0)
            {
                sNewValue = string.Format("{0}", CombineRegisters(rawData));
            }

            // apply scale factor, if any
            if (!(metaData.ScaleFactor == 0 || metaData.ScaleFactor == 1))
            {
                double value = ConvertToScaledDecimalNumber(rawData, metaData.ScaleFactor, metaData.DecimalPlaces);
                sNewValue = string.Format("{0}", value);
            }

            return sNewValue;
        }

        private double ConvertToScaledDecimalNumber(ushort[] rawData, float scaleFactor, uint decimalPlaces)
        {
            double value = CombineRegisters(rawData);
            if (!(scaleFactor == 0 || scaleFactor == 1))
            {
                value *= scaleFactor;
            }

            // Only a decimal place count of zero rounds, to the nearest integer with halves going
            // to even. Any other count leaves the value unrounded.
            if (decimalPlaces == 0)
            {
                value = Math.Round(value);
            }

            return value;
        }
    }
}
