/*
 * Turns raw device registers into display strings for operational history values, and turns
 * display text back into registers. Each conversion branches on the parameter metadata type:
 * strings go through CommonDataConverter, enumerations go through the metadata description lookup,
 * and everything else is numeric, with optional scaling, a units suffix or a seconds-to-days
 * conversion. Days entered as text go back into two registers through TimeConverter, high word
 * first. The class keeps no state, so its methods can be called in any order.
 */
namespace InterfaceAdapters.Converters
{
    using DeviceDataModel;
    using DeviceDataModel.Monitor;
    using InterfaceAdapters.OperationalHistory;
    using System;
    using System.Collections;

    /// <summary>
    /// Converts data to and from formats that are used to display data
    /// </summary>
    public class OperationalHistoryDataConverter
    {
        private const int SECONDS_PER_MINUTE = 60;
        private const int SECONDS_PER_HOUR = 3600;
        private const int SECONDS_PER_DAY = 86400;

        public OperationalHistoryDataConverter()
        {
        }

        /// <summary>
        /// This is a plain ratio times 100, with no clamping or rounding; a zero maxValue gives
        /// infinity or NaN rather than an exception.
        /// </summary>
        public double CalculateDefaultDataPercentage(double value, double maxValue)
        {
            return ((value / maxValue) * 100);
        }

        /// <summary>
        /// Converts string value from data in the form of an ushort value and a ushort max value.
        /// Returns result in a string format of value/max value (i.e '58%')
        /// </summary>
        /// <param name="value"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public string ConvertDataToPercentageText(ushort value, ushort maxValue)
        {
            // Math.Round rounds halves to even by default. A value of 1 with a max of 8 gives
            // 12.5, which becomes "12%", and 58 of 100 gives "58%".
            int percentageValue = (int)Math.Round(CalculateDefaultDataPercentage(value, maxValue));

            return $"{percentageValue}%";
        }

        /// <summary>
        /// Always returns a one-element array. The ENUMERATION and NUMERIC paths read rawData[0],
        /// so an empty array throws IndexOutOfRangeException for those types.
        /// </summary>
        public string[] ConvertDataToDisplayFormat(DeviceDataModel.ParameterMetaData paramData, ushort[] rawData, CustomConversionType conversion)
        {
            string[] tmpValue = new string[] { string.Empty };

            switch (paramData.TypeDescriptor)
            {
                case DeviceDataModel.DataDescriptorType.STRING:
                    tmpValue[0] = Converters.CommonDataConverter.GetASCIIEncodedFromArray(rawData);
                    break;
                case DeviceDataModel.DataDescriptorType.ENUMERATION:
                    tmpValue[0] = paramData.GetDescription(rawData[0]);
                    break;
                case DeviceDataModel.DataDescriptorType.NUMERIC:
                default:
                    float intValue = 0;
                    // A scale factor of 0 or 1 shows the register unscaled; otherwise it is
                    // multiplied, so register 250 with factor 2 becomes 500.
                    if (paramData.ScaleFactor == 0 || paramData.ScaleFactor == 1)
                    {
                        intValue = rawData[0];
                    }
                    else
                    {
                        intValue = (rawData[0] * paramData.ScaleFactor);
                    }

                    // With two or more registers, the combined 32-bit value replaces the scaled
                    // one, so scaling only affects single-register data. Only the first four bytes
                    // of the reversed buffer are read.
                    if (rawData.Length > 1)
                    {
                        // convert all the registers for the parameter to a uint
                        byte[] buffer = new byte[(rawData.Length * 2)];

                        Common.ByteArrayConverter.FromArrayU16(rawData, buffer, 0, true);
                        Array.Reverse(buffer);
                        intValue = BitConverter.ToUInt32(buffer, 0);
                    }

                    if (conversion == CustomConversionType.SECONDS_TO_DAYS_AND_TIME)
                    {
                        int remainder = 0;
                        int timeInSeconds = 0;
                        Math.DivRem((int)intValue, SECONDS_PER_DAY, out remainder);
                        Math.DivRem(remainder, SECONDS_PER_HOUR, out timeInSeconds);
                        // Float division keeps the fraction, so 129600 seconds gives 1.5 days,
                        // shown as "1.5". No units suffix is added on this path.
                        float tmp = (intValue / SECONDS_PER_DAY);
                        // Sets the number of days to one decimal place
                        tmpValue[0] = string.Format("{0:0.0}", tmp);
                    }
                    else if (string.IsNullOrEmpty(paramData.Units))
                    {
                        // Without units the bare number is shown, for example "500". With units
                        // such as "h", a space separates them, giving "500 h".
                        tmpValue[0] = string.Format("{0}", intValue);
                    }
                    else
                    {
                        tmpValue[0] = string.Format("{0} {1}", intValue, paramData.Units);
                    }
                    break;
            }

            return tmpValue;
        }

        /// <summary>
        /// Uses the same branches as ConvertDataToDisplayFormat, except that the seconds conversion
        /// returns two elements: whole days and an unpadded hours:minutes:seconds string. Callers
        /// must therefore handle a result length of one or two.
        /// </summary>
        public string[] ConvertRawNumericDataToDisplayFormat(DeviceDataModel.ParameterMetaData paramData, ushort[] rawData, CustomConversionType conversion)
        {
            string[] values = new string[] { string.Empty };
            switch (paramData.TypeDescriptor)
            {
                case DeviceDataModel.DataDescriptorType.STRING:
                    values[0] = Converters.CommonDataConverter.GetASCIIEncodedFromArray(rawData);
                    break;
                case DeviceDataModel.DataDescriptorType.ENUMERATION:
                    values[0] = paramData.GetDescription(rawData[0]);
                    break;
                case DeviceDataModel.DataDescriptorType.NUMERIC:
                default:
                    float intValue = 0;
                    if (paramData.ScaleFactor == 0 || paramData.ScaleFactor == 1)
                    {
                        intValue = rawData[0];
                    }
                    else
                    {
                        intValue = (rawData[0] * paramData.ScaleFactor);
                    }

                    if (rawData.Length > 1)
                    {
                        // convert all the registers for the parameter to a uint
                        byte[] buffer = new byte[(rawData.Length * 2)];

                        Common.ByteArrayConverter.FromArrayU16(rawData, buffer, 0, true);
                        Array.Reverse(buffer);
                        intValue = BitConverter.ToUInt32(buffer, 0);
                    }

                    if (conversion == CustomConversionType.SECONDS_TO_DAYS_AND_TIME)
                    {
                        int remainder = 0;
                        int timeInSeconds = 0;
                        int timeInMinutes = 0;
                        // Successive DivRem calls peel off days, hours and minutes, and the last
                        // out value, timeInMinutes, holds the leftover seconds. Example: 90061
                        // seconds gives 1 day with 3661 left, then 1 hour with 61 left, then 1
                        // minute with 1 left, so the result is "1" and "1:1:1".
                        int days = Math.DivRem((int)intValue, SECONDS_PER_DAY, out remainder);
                        int hours = Math.DivRem(remainder, SECONDS_PER_HOUR, out timeInSeconds);
                        int minutes = Math.DivRem(timeInSeconds, SECONDS_PER_MINUTE, out timeInMinutes);
                        // Convert date in the form of day, hours, minutes, seconds to two values 'days' and 'time'
                        values = new string[2];
                        values[0] = string.Format("{0}", days);
                        values[1] = string.Format("{0}:{1}:{2}", hours, minutes, timeInMinutes);
                    }
                    else if (string.IsNullOrEmpty(paramData.Units))
                    {
                        values[0] = string.Format("{0}", intValue);
                    }
                    else
                    {
                        values[0] = string.Format("{0} {1}", intValue, paramData.Units);
                    }
                    break;
            }

            return values;
        }

        /// <summary>
        /// Convert.ToSingle and Convert.ToUInt32 throw FormatException or OverflowException on text
        /// they cannot parse, such as "abc" or "-1".
        /// </summary>
        public ushort[] ConvertDisplayFormatTextToRawData(string displayText, CustomConversionType conversion)
        {
            ushort[] value = new ushort[1];
            if (conversion == CustomConversionType.SECONDS_TO_DAYS_AND_TIME)
            {
                float convertedValue = Convert.ToSingle(displayText);
                TimeType time = new TimeType
                {
                    _hours = "0",
                    _minutes = "0",
                    _seconds = "0"
                };
                // The days text is parsed and formatted again before conversion, so "1.50" reaches
                // TimeConverter as "1.5".
                value = ConvertSelronexTimeDisplayFormatToRawData(convertedValue.ToString(), time);
            }
            else if (conversion == CustomConversionType.STRING)
            {
                value = CommonDataConverter.ConvertStringToRawData(displayText);
            }
            else
            {
                // Only the low 16 bits are kept, so "70000" becomes 70000 & 0xFFFF = 4464 rather
                // than failing.
                uint tmpValue = Convert.ToUInt32(displayText);
                value[0] = (ushort)(tmpValue & 0xFFFF);
            }

            return value;
        }

        /// <summary>
        /// TimeConverter turns the days into whole seconds and adds the high word and then the low
        /// word. For example, 1.5 days is 129600 seconds (0x0001FA40), which gives {0x0001, 0xFA40}
        /// on a little-endian machine. Unparsable days count as 0, which gives {0, 0}. If
        /// TimeConverter reports failure, the default pair of zeros is returned.
        /// </summary>
        public ushort[] ConvertSelronexTimeDisplayFormatToRawData(string displayFormatDays, TimeType displayFormatTime)
        {
            ushort[] timeArray = new ushort[2];

            ArrayList toReturnTemp = new ArrayList();

            if (TimeConverter.SelronexTimeToArray(displayFormatDays, ref toReturnTemp))
            {
                timeArray = (ushort[])toReturnTemp.ToArray(typeof(ushort));
            }

            return timeArray;
        }

        /// <summary>
        /// Empty input gives an empty string, and a single register gives its decimal value. With
        /// more registers, each byte is cast straight to a char, giving two characters per register
        /// with no trimming of zero bytes.
        /// </summary>
        private string ConvertRawNumericDataToText(ushort[] rawData)
        {
            string sNewValue = string.Empty;

            int size = rawData.Length;

            if (size == 1)
            {
                sNewValue = string.Format("{0}", rawData[0]);
            }
            else if (size != 0)
            {
                byte[] buffer = new byte[((rawData.GetUpperBound(0) + 1) * 2)];

                try
                {
                    Common.ByteArrayConverter.FromArrayU16(rawData, buffer, 0, true);
                    Array.Reverse(buffer);

                    byte[] tmpData = new byte[rawData.Length * 2];
                    Common.ByteArrayConverter.FromArrayU16(rawData, tmpData, 0, true);

                    int buffSize = tmpData.Length;
                    char[] charBuffer = new char[buffSize];

                    for (int i = 0; i < buffSize; ++i)
                    {
                        charBuffer[i] = (char)tmpData[i];
                    }
                    sNewValue = new string(charBuffer);
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message);
                }
            }
            return sNewValue;
        }
    }
}
