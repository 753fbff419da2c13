/*
 * Static helpers that convert between ASCII text and arrays of 16-bit registers through
 * Common.ByteArrayConverter, with two characters per register.
 */
namespace InterfaceAdapters.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class CommonDataConverter
    {
        public static string GetASCIIEncodedFromArray(ushort[] rawData)
        {
            byte[] byteData = new byte[((rawData.GetUpperBound(0) + 1) * 2)];

            try
            {
                Common.ByteArrayConverter.FromArrayU16(rawData, byteData, 0, true);
                Array.Reverse(byteData);

                byte[] tmpData = new byte[rawData.Length * 2];
                Common.ByteArrayConverter.FromArrayU16(rawData, tmpData, 0, true);
                // The decoded string has two characters per register and keeps any zero bytes. On
                // failure, callers get a base Exception that carries only the original message.
                return Encoding.ASCII.GetString(tmpData);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public static ushort[] ConvertStringToRawData(string stringData)
        {
            List<byte> strBytes = new List<byte>();
            try
            {
                strBytes.AddRange(Encoding.ASCII.GetBytes(stringData));
            
                // The register count is the byte count halved with integer division, for example 3
                // for "ABCDEF" and 1 for "ABC".
                return Common.ByteArrayConverter.ToArrayU16(strBytes.ToArray(), 0, true, strBytes.Count/2);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
