/*
 * Converts Modbus register words to and from strings, integers, hex text and elapsed-time text,
 * and adds small byte-array, word-splitting and enum-parsing helpers; the word helpers take each
 * register's high byte first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PumpUpdateScanner
{
	public static class ExtensionMethods
	{
		public static string AsString(this ushort[] values)
		{
			var bytes = new List<byte>();

			// On a little-endian host, reversing each word's bytes puts the high byte first, so
			// {0x4142, 0x4300} becomes 41 42 43 00.
			Array.ForEach(values, u =>
			{
				var b = BitConverter.GetBytes(u);
				Array.Reverse(b);
				bytes.AddRange(b);
			});

			// Zero bytes are dropped wherever they occur, not only as trailing padding, so the
			// example above yields "ABC".
			bytes.RemoveAll(b => b == 0);

			return Encoding.ASCII.GetString(bytes.ToArray()).Trim();
		}

		public static string ToHex(this ushort[] values)
		{
			return string.Join(",", Array.ConvertAll(values, v => $"0x{v:X4}"));
		}

		public static UInt32 ToUInt32(this ushort[] values)
		{
			var bytes = new List<byte>();

			Array.ForEach(values, u =>
			{
				var b = BitConverter.GetBytes(u);
				Array.Reverse(b);
				bytes.AddRange(b);
			});
			// Reversing the whole list hands BitConverter little-endian bytes, which makes the
			// first word the high half: {0x0001, 0x0002} gives 0x00010002. With more than two
			// words only the last two count, and with fewer than two BitConverter throws.
			bytes.Reverse();

			return BitConverter.ToUInt32(bytes.ToArray(), 0);
		}

		public static Int32 ToInt32(this ushort[] values)
		{
			var bytes = new List<byte>();

			Array.ForEach(values, u =>
			{
				var b = BitConverter.GetBytes(u);
				Array.Reverse(b);
				bytes.AddRange(b);
			});
			bytes.Reverse();

			return BitConverter.ToInt32(bytes.ToArray(), 0);
		}

		public static string ToDateTime(this ushort[] values)
		{
			// The value is read as a count of seconds, so 90061 formats as "1 days 01:01:01".
			var parts = values.ToUInt32();
			var second = parts % 60;
			var mins = parts / 60;
			var minutes = mins % 60;
			var hours = mins / 60;
			var hour = hours % 24;
			var days = hours / 24;

			return string.Format("{0:d} days {1:00}:{2:00}:{3:00}", days, hour, minutes, second);
		}

		public static UInt16 High(this UInt32 value)
		{
			return (ushort) ((value >> 16) & 0xFFFF);
		}

		public static UInt16 Low(this UInt32 value)
		{
			return (ushort) (value & 0xFFFF);
		}

		public static byte[] SubArray(this byte[] value, int index, int size)
		{
			if (index + size > value.Length)
				return new byte[0];

			var b = new byte[size];

			Array.Copy(value, index, b, 0, size);
			return b;
		}

		public static byte[] Reverse(this byte[] value)
		{
			var b = new byte[value.Length];

			value.CopyTo(b, 0);
			Array.Reverse(b);

			return b;
		}

		public static ushort? FromBigEndian(this byte[] value)
		{
			if (value.Length < 2)
				return null;

			// Takes the first two bytes high byte first, so {0x12, 0x34} gives 0x1234; the byte[]
			// Reverse above builds a copy, so the caller's array is left unchanged.
			return BitConverter.ToUInt16(value.SubArray(0, 2).Reverse(), 0);
		}

		/// <summary>
		/// Wrapper around Enum.Parse that allows writing variable = value.GetEnum &lt; EnumType &gt; ().
		/// </summary>
		/// <typeparam name="T">Type of enumeration, may be inferred if result will be assigned to enumerated type.</typeparam>
		/// <param name="value">Value to be converted.</param>
		/// <returns>The enumerated value if it is known, or the default value otherwise.</returns>
		public static T GetEnum<T>(this string value)
		{
			try
			{
				return (T) Enum.Parse(typeof(T), value);
			}
			catch
			{
				return default(T);
			}
		}
	}
}
