using System.Text;

namespace Common
{
    public static class ASCIIDataConverter
    {
        /// <summary>
        /// Two characters per register, high byte first, as a pump sends its text.
        /// </summary>
        public static string GetASCIIEncodedFromArray(ushort[] registers)
        {
            var bytes = new byte[registers.Length * 2];
            ByteArrayConverter.FromArrayU16(registers, bytes, 0, true);
            return Encoding.ASCII.GetString(bytes);
        }
    }
}
