// Stand-in for the pump controller, used by tests and by hand on Linux.
// Answers Modbus RTU request frames (FC 03, 04, 06, 16 and 0x15) from a RegisterMap.
using System;
using System.Collections.Generic;

namespace PumpSimulator
{
    public class ModbusSlave
    {
        readonly RegisterMap map;

        public ModbusSlave(RegisterMap map)
        {
            this.map = map;
        }

        // Takes a whole frame with a good CRC; returns the reply frame, or null for no reply.
        public byte[] Handle(byte[] frame)
        {
            byte fc = frame[1];
            if (frame[0] != map.SlaveAddress)
            {
                Console.WriteLine($"slave {frame[0]} FC{fc:X2}: not me, ignored");
                return null;
            }
            byte[] pdu = new byte[frame.Length - 3];
            Array.Copy(frame, 1, pdu, 0, pdu.Length);
            byte error;
            string what;
            List<byte> reply = new List<byte> { map.SlaveAddress, fc };
            switch (fc)
            {
                case 0x03:
                case 0x04:
                    error = Read(pdu, reply, out what);
                    break;
                case 0x06:
                    error = WriteSingle(pdu, reply, out what);
                    break;
                case 0x10:
                    error = WriteMultiple(pdu, reply, out what);
                    break;
                case 0x15:
                    error = WriteFileRecord(pdu, reply, out what);
                    break;
                default:
                    error = 0x01;
                    what = "unknown function";
                    break;
            }
            if (error != 0)
                reply = new List<byte> { map.SlaveAddress, (byte)(fc | 0x80), error };
            Console.WriteLine($"FC{fc:X2} {what} -> " + (error != 0 ? $"exception {error:X2}" : "ok"));
            ushort crc = 0xFFFF;
            foreach (byte b in reply)
                crc = CrcByte(crc, b);
            reply.Add((byte)(crc & 0xFF));
            reply.Add((byte)(crc >> 8));
            return reply.ToArray();
        }

        byte Read(byte[] pdu, List<byte> reply, out string what)
        {
            ushort start = Word(pdu, 1), count = Word(pdu, 3);
            what = $"read {start} x{count}";
            if (count < 1 || count > 125)
                return 0x03;
            if (!map.Contains(start, count))
                return 0x02;
            reply.Add((byte)(2 * count));
            for (int i = 0; i < count; i++)
                AddWord(reply, map.Read((ushort)(start + i)));
            return 0;
        }

        byte WriteSingle(byte[] pdu, List<byte> reply, out string what)
        {
            ushort address = Word(pdu, 1), value = Word(pdu, 3);
            what = $"write {address} = {value}";
            if (!map.Contains(address, 1))
                return 0x02;
            map.Write(address, value);
            reply.AddRange(new[] { pdu[1], pdu[2], pdu[3], pdu[4] });
            return 0;
        }

        byte WriteMultiple(byte[] pdu, List<byte> reply, out string what)
        {
            ushort start = Word(pdu, 1), count = Word(pdu, 3);
            what = $"write {start} x{count}";
            if (count < 1 || count > 123 || pdu[5] != 2 * count)
                return 0x03;
            if (!map.Contains(start, count))
                return 0x02;
            for (int i = 0; i < count; i++)
                map.Write((ushort)(start + i), Word(pdu, 6 + 2 * i));
            reply.AddRange(new[] { pdu[1], pdu[2], pdu[3], pdu[4] });
            return 0;
        }

        byte WriteFileRecord(byte[] pdu, List<byte> reply, out string what)
        {
            what = "write file record";
            int end = 2 + pdu[1];
            if (pdu[1] < 7 || end > pdu.Length)
                return 0x03;
            // Check every sub-request before storing any of them.
            List<(ushort File, ushort Record, byte[] Data)> records = new List<(ushort, ushort, byte[])>();
            for (int p = 2; p < end;)
            {
                if (p + 7 > end)
                    return 0x03;
                if (pdu[p] != 6)
                    return 0x02;
                ushort file = Word(pdu, p + 1), record = Word(pdu, p + 3), length = Word(pdu, p + 5);
                if (p + 7 + 2 * length > end)
                    return 0x03;
                byte[] data = new byte[2 * length];
                Array.Copy(pdu, p + 7, data, 0, data.Length);
                records.Add((file, record, data));
                what += $" {file}/{record} x{length}";
                p += 7 + 2 * length;
            }
            foreach ((ushort file, ushort record, byte[] data) in records)
                map.WriteRecord(file, record, data);
            for (int i = 1; i < end; i++)
                reply.Add(pdu[i]);
            return 0;
        }

        static ushort Word(byte[] b, int i) => (ushort)((b[i] << 8) | b[i + 1]);

        static void AddWord(List<byte> b, ushort value)
        {
            b.Add((byte)(value >> 8));
            b.Add((byte)(value & 0xFF));
        }

        public static ushort CrcByte(ushort crc, byte value)
        {
            crc ^= value;
            for (int bit = 0; bit < 8; bit++)
                crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            return crc;
        }

        // True when b[start .. start+length) ends with the CRC of the bytes before it.
        public static bool CheckCrc(IList<byte> b, int start, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = start; i < start + length - 2; i++)
                crc = CrcByte(crc, b[i]);
            return b[start + length - 2] == (crc & 0xFF) && b[start + length - 1] == (crc >> 8);
        }
    }
}
