/*
 * Converts arrays of 16-bit words into text, integers and elapsed-time strings, reading each word
 * high byte first with the first word most significant. Small byte-array and enum-parsing helpers
 * sit alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BrasaNex.ExtensionMethods
{
  public static class ExtensionMethods
  {
    public static String AsString ( this UInt16 [] values )
    {

      List<byte>  bytes = new List<byte> ();

      Array.ForEach ( values , u => 
      {

        var b = BitConverter.GetBytes ( u );
        // GetBytes yields little-endian order on common hosts, so reversing puts the high byte
        // first: 0x4142 becomes 41 42, read as "AB".
        Array.Reverse (b);
        bytes.AddRange(b);

      });

      // Zero bytes are removed wherever they occur, not only as trailing padding, before ASCII
      // decoding and whitespace trimming.
      bytes.RemoveAll ( b => b == 0);

      return Encoding.ASCII.GetString ( bytes.ToArray () ).Trim ();
    }

    public static String ToHex ( this UInt16 [] values )
    {

      return string.Join ( "," , Array.ConvertAll ( values , v => "0x" + v.ToString ( "X4" ) ) );

    }

    public static UInt32 ToUInt32 ( this UInt16 [] values )
    {

      List<byte>  bytes = new List<byte>();

      Array.ForEach ( values , u => 
      {
        var b = BitConverter.GetBytes ( u );
        Array.Reverse(b);
        bytes.AddRange(b);
      } );
      // Reversing the whole big-endian list makes it little-endian for BitConverter. For example,
      // {0x0001,0x0002} gives 00 01 00 02, reversed to 02 00 01 00, which reads as 0x00010002.
      // With more than two words only the last two count, and fewer than two throws.
      bytes.Reverse();
      return BitConverter.ToUInt32 ( bytes.ToArray () , 0 );
    }

    public static Int32 ToInt32 ( this UInt16 [] values )
    {

      List<byte> bytes = new List<byte> ();

      Array.ForEach ( values , u =>
      {
        var b = BitConverter.GetBytes ( u );
        Array.Reverse ( b );
        bytes.AddRange ( b );
      } );

      bytes.Reverse ();

      return BitConverter.ToInt32 ( bytes.ToArray () , 0 );
    }

    public static String ToDateTime ( this UInt16 [] values )
    {
      // Treats the value as a count of seconds, so 90061 gives "1 days 01:01:01".
      var s = values.ToUInt32();
      var seconds = s % 60 ;
      var minutes = (s / 60) % 60 ;
      var hours = (s / 3600) % 24;
      var days = (s / 3600 /24 );

      return string.Format($"{days:d} days {hours:00}:{minutes:00}:{seconds:00}");

    }

    public static UInt16 High ( this UInt32 value )
    {
      return (UInt16)((value >> 16) & 0xFFFF);
    }
    public static UInt16 Low ( this UInt32 value )
    {
      return (UInt16)(value & 0xFFFF);
    }

    public static Byte [] SubArray ( this Byte [] value , Int32 index , Int32 size )
    {

      // An out-of-range request yields an empty array instead of throwing.
      if (index + size > value.Length)
      {
        return new Byte [0];
      }

      var result = new byte [size];

      Array.Copy ( value , index , result , 0 , size );

      return result;

    }

    public static Byte [] Reverse ( this Byte [] value )
    {
      var newValue = new Byte [value.Length];

      value.CopyTo ( newValue , 0);

      Array.Reverse ( newValue );

      return newValue;
    }

    public static UInt16? FromBigEndian ( this Byte [] value ) 
    {
      if (value.Length < 2)
      {
        return null;
      }
      // Reads the first two bytes as big-endian, so {0x12,0x34} gives 0x1234 on a little-endian
      // host.
      return BitConverter.ToUInt16( Reverse ( value.SubArray ( 0 , 2 ) ) , 0);
    }

    public static T GetEnum<T> ( this String value )
    {
      try
      {

        // Any parse failure, including null or an unknown name, yields default(T).
        return (T)Enum.Parse ( typeof ( T ) ,value);
      }
      catch
      {
        return default(T);
      }

    }

  }
}
