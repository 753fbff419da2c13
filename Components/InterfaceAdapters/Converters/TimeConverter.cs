namespace InterfaceAdapters.Converters
{
    using System;
    using System.Collections;

    /// <summary>
    /// Converts time values in days into the register format (int of seconds) used by the device.
    /// </summary>
    public static class TimeConverter
    {
        /// <summary>
        /// Converts the set time string(s) to registers for writing
        /// </summary>
        /// <param name="days">The number of days we want to convert to registers</param>
        /// <param name="_newValue">Array list of converted values to write to the device </param>
        /// <returns> true - if Successful, false - Unsuccessful</returns>
        public static bool SelronexTimeToArray(string days, ref ArrayList _newValue)
        {
            // Text that cannot be parsed leaves 0 days, so the method still returns true and adds
            // two zero registers.
            bool toRet = false;

            double.TryParse(days, out double selronexDays);
            try
            {
                // Example: 1.5 days is 129600 seconds, added as high word 1 and then low word
                // 64064. Fractions of a second are truncated.
                byte[] selronexSeconds = BitConverter.GetBytes((UInt32)TimeSpan.FromDays(selronexDays).TotalSeconds);
                _newValue.Add(BitConverter.ToUInt16(selronexSeconds, 2));
                _newValue.Add(BitConverter.ToUInt16(selronexSeconds, 0));
                toRet = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error parsing Selronex time to array: " + ex.ToString());
            }

            return toRet;
        }
    }
}
