namespace InterfaceAdapters.ExtensionMethods
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public static class ExtensionMethods
    {
        /// <summary>
        /// Returns an ASCII encoded string from an array of ushort values
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string AsString(this ushort[] values)
        {
            // Each register is emitted high byte first, e.g. 0x4142 gives "AB". BitConverter
            // produces little-endian bytes here, so each pair is reversed.
            List<byte> bytes = new List<byte>();
            Array.ForEach(values, (u) =>
            {
                byte[] shortAsBytes = BitConverter.GetBytes(u);
                Array.Reverse(shortAsBytes);
                bytes.AddRange(shortAsBytes);
            });

            //  removing null byte terminator
            bytes.RemoveAll(b => b == 0);

            // Every zero byte is removed, not just trailing padding, and then surrounding
            // whitespace is trimmed.
            return Encoding.ASCII.GetString(bytes.ToArray()).Trim();
        }

        /// <summary>
        /// Returns a comma seperated string of hex values with a prefix = 0x - from an array of ushort values e.g. 0x0000, 0x1FFF
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string ToHex(this ushort[] values)
        {
            // An empty array gives an empty string. Each value is padded to four hex digits, e.g.
            // 0x1F becomes "0x001F".
            return string.Join(",", Array.ConvertAll(values, v => "0x" + v.ToString("X4")));
        }

        /// <summary>
        /// Converts an array of ushort (16 bit values) two a single unsigned integer (32 bit value)
        /// </summary>
        /// <param name="values"><see cref="ushort"/></param>
        /// <returns></returns>
        /// <remarks>little endian</remarks>
        public static uint ToUInt32(this ushort[] values)
        {
            // The first register is the most significant word: {0x0001, 0x0002} gives 0x00010002 =
            // 65538. The words are built big-endian and the whole list is reversed for
            // BitConverter. Fewer than two registers throws, and with more than two only the last
            // two are read.
            List<byte> bytes = new List<byte>();
            Array.ForEach(values, (u) =>
            {
                byte[] shortAsBytes = BitConverter.GetBytes(u);
                Array.Reverse(shortAsBytes);
                bytes.AddRange(shortAsBytes);
            });
            bytes.Reverse();
            return BitConverter.ToUInt32(bytes.ToArray(), 0);
        }

        /// <summary>
        /// Converts an array of unsigned shorts (16bit) into an int (32bit)
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static int ToInt32(this ushort[] values)
        {
            // Uses the same word order as ToUInt32 but reads the result as signed, so a high word
            // of 0xFFFF gives a negative value.
            List<byte> bytes = new List<byte>();
            Array.ForEach(values, (u) =>
            {
                byte[] shortAsBytes = BitConverter.GetBytes(u);
                Array.Reverse(shortAsBytes);
                bytes.AddRange(shortAsBytes);
            });
            bytes.Reverse();
            return BitConverter.ToInt32(bytes.ToArray(), 0);
        }

        /// <summary>
        /// Converts array of unsigned shorts (a number of seconds) to formatted time in "d days HH:mm:ss"
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string ToDateTime(this ushort[] values)
        {
            // Splits a total number of seconds, e.g. 90061 becomes "1 days 01:01:01".
            uint value = ToUInt32(values);
            uint seconds = value % 60;
            uint minutesLeftOver = value / 60;
            uint minutes = minutesLeftOver % 60;
            uint hoursLeftOver = minutesLeftOver / 60;
            uint hours = hoursLeftOver % 24;
            uint days = hoursLeftOver / 24;

            return string.Format("{0:d} days {1:00}:{2:00}:{3:00}", days, hours, minutes, seconds);
        }

        /// <summary>
        /// Returns the upper 16 bits of an unsigned integer (32 bit value)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ushort High(this uint value)
        {
            // High and Low split a value into two registers, the reverse of ToUInt32.
            return (ushort)((value >> 16) & 0xffff);
        }

        /// <summary>
        /// Returns the lower 16 bits of an unsigned integer (32 bit value)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ushort Low(this uint value)
        {
            return (ushort)(value & 0xffff);
        }

        /// <summary>
        /// Returns a subset of a byte array
        /// </summary>
        /// <param name="value"></param>
        /// <param name="index">Specifies the position in the byte array where to start taking copy</param>
        /// <param name="size">Specifies the size of the sub byte array to extract from byte array</param>
        /// <returns></returns>
        public static byte[] SubArray(this byte[] value, int index, int size)
        {
            // A range past the end returns an empty array instead of throwing. A negative index is
            // not checked here.
            if (index + size > value.Length)
            {
                return new byte[0];
            }
            byte[] sub = new byte[size];
            Array.Copy(value, index, sub, 0, size);
            return sub;
        }

        /// <summary>
        /// Returns a copy of the byte array with the bytes reversed
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static byte[] Reverse(this byte[] value)
        {
            byte[] toReturn = new byte[value.Length];
            // Works on a copy, so the caller's array is left untouched.
            value.CopyTo(toReturn, 0);
            Array.Reverse(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Converts the byte array into an unsigned short or null if the bytes array is less than 2 bytes on length.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ushort? FromBigEndian(this byte[] value)
        {
            if (value.Length < 2)
            {
                return null;
            }
            // Only the first two bytes are read. Example: {0x12, 0x34} gives 0x1234.
            return BitConverter.ToUInt16(Reverse(SubArray(value, 0, 2)), 0);
        }

        /// <summary>
        /// Returns an enum instance of the specified generic type parsed from its string value,
        /// or the default value of the type if the string cannot be parsed
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T GetEnum<T>(this string value)
        {
            try
            {
                // Any failure, including null or an unknown name, returns default(T), which is the
                // zero value for an enum. Matching is case-sensitive.
                return (T)Enum.Parse(typeof(T), value);
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Yields chunks of nSize, and the last chunk may be shorter: 10 items give 4, 4, 2. An
        /// empty list yields nothing. nSize must be positive.
        /// </summary>
        public static IEnumerable<List<T>> SplitList<T>(this List<T> locations, int nSize = 4)
        {
            for (int i = 0; i < locations.Count; i += nSize)
            {
                yield return locations.GetRange(i, Math.Min(nSize, locations.Count - i));
            }
        }

    }
}
