namespace Common
{
    /// <summary>
    /// Puts numbers into byte arrays and takes them out again. The bigEndian flag puts the most
    /// significant byte first, as Modbus sends it; otherwise the least significant comes first.
    /// </summary>
    public static class ByteArrayConverter
    {
        public static void FromU16(ushort value, byte[] destination, int offset, bool bigEndian)
        {
            FromLong(value, destination, offset, 2, bigEndian);
        }

        public static ushort ToU16(byte[] source, int offset, bool bigEndian)
        {
            return (ushort)ToLong(source, offset, 2, bigEndian);
        }

        /// <summary>
        /// Writes the low numberOfBytes bytes of the value.
        /// </summary>
        public static void FromLong(long value, byte[] destination, int offset, int numberOfBytes, bool bigEndian)
        {
            for (int i = 0; i < numberOfBytes; i++)
            {
                int position = bigEndian ? offset + numberOfBytes - 1 - i : offset + i;
                destination[position] = (byte)(value >> (8 * i));
            }
        }

        /// <summary>
        /// Reads numberOfBytes bytes as an unsigned number.
        /// </summary>
        public static long ToLong(byte[] source, int offset, int numberOfBytes, bool bigEndian)
        {
            long value = 0;
            for (int i = 0; i < numberOfBytes; i++)
            {
                int position = bigEndian ? offset + numberOfBytes - 1 - i : offset + i;
                value |= (long)source[position] << (8 * i);
            }
            return value;
        }

        /// <summary>
        /// Two bytes per value, from offset on.
        /// </summary>
        public static void FromArrayU16(ushort[] values, byte[] destination, int offset, bool bigEndian)
        {
            for (int i = 0; i < values.Length; i++)
            {
                FromU16(values[i], destination, offset + 2 * i, bigEndian);
            }
        }

        public static ushort[] ToArrayU16(byte[] source, int offset, bool bigEndian, int count)
        {
            var values = new ushort[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = ToU16(source, offset + 2 * i, bigEndian);
            }
            return values;
        }
    }
}
