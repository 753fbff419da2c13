// Stand-in for the pump controller, used by tests and by hand on Linux.
// Opens a serial port by path and answers as a Modbus RTU slave until killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

namespace PumpSimulator
{
    public static class Program
    {
        const int IdleDropMs = 1000;
        const int MaxFrame = 7 + 255 + 2;

        public static int Main(string[] args)
        {
            List<string> positional = new List<string>();
            int baud = 19200;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--baud" && i + 1 < args.Length)
                    baud = int.Parse(args[++i]);
                else
                    positional.Add(args[i]);
            }
            if (positional.Count < 1 || positional.Count > 2)
            {
                Console.Error.WriteLine("usage: PumpSimulator <port path> [data file] [--baud 19200]");
                return 2;
            }
            string dataFile = positional.Count > 1
                ? positional[1]
                : Path.Combine(AppContext.BaseDirectory, "pump.json");

            RegisterMap map = RegisterMap.Load(dataFile);
            ModbusSlave slave = new ModbusSlave(map);
            using SerialPort port = new SerialPort(positional[0], baud, Parity.None, 8, StopBits.One);
            port.ReadTimeout = 50;
            port.Open();
            Console.WriteLine($"PumpSimulator serving slave {map.SlaveAddress} on {positional[0]} at {baud} baud " +
                $"({map.Registers.Count} registers from {dataFile})");

            List<byte> buffer = new List<byte>();
            byte[] chunk = new byte[512];
            DateTime lastByte = DateTime.UtcNow;
            while (true)
            {
                int n;
                try
                {
                    n = port.Read(chunk, 0, chunk.Length);
                }
                catch (TimeoutException)
                {
                    // A partial frame left idle this long will never complete: throw it away.
                    if (buffer.Count > 0 && (DateTime.UtcNow - lastByte).TotalMilliseconds > IdleDropMs)
                    {
                        Console.WriteLine($"dropped {buffer.Count} bytes (idle)");
                        buffer.Clear();
                    }
                    continue;
                }
                catch (Exception e) when (e is IOException || e is InvalidOperationException)
                {
                    Console.WriteLine($"port closed: {e.Message}");
                    return 1;
                }
                for (int i = 0; i < n; i++)
                    buffer.Add(chunk[i]);
                lastByte = DateTime.UtcNow;
                Process(buffer, slave, port);
            }
        }

        // Answers every complete frame at the front of the buffer. A bad CRC drops the first
        // byte; an incomplete frame with a good frame further on drops everything before that.
        static void Process(List<byte> buffer, ModbusSlave slave, SerialPort port)
        {
            int dropped = 0;
            while (buffer.Count >= 4)
            {
                int length = FrameLength(buffer, 0);
                bool complete = length > 0 && length <= buffer.Count;
                if (complete && IsFrame(buffer, 0, length))
                {
                    if (dropped > 0)
                        Console.WriteLine($"dropped {dropped} bytes (resync)");
                    dropped = 0;
                    byte[] reply = slave.Handle(buffer.GetRange(0, length).ToArray());
                    buffer.RemoveRange(0, length);
                    if (reply != null)
                        port.Write(reply, 0, reply.Length);
                    continue;
                }
                int skip = complete ? 1 : 0;
                for (int k = 1; skip == 0 && k + 4 <= buffer.Count; k++)
                    skip = IsFrame(buffer, k, FrameLength(buffer, k)) ? k : 0;
                if (skip == 0 && buffer.Count < MaxFrame)
                    break;
                if (skip == 0)
                    skip = buffer.Count - MaxFrame + 1;
                buffer.RemoveRange(0, skip);
                dropped += skip;
            }
            if (dropped > 0)
                Console.WriteLine($"dropped {dropped} bytes (resync)");
        }

        static bool IsFrame(List<byte> b, int start, int length) =>
            length >= 4 && start + length <= b.Count && ModbusSlave.CheckCrc(b, start, length);

        // Whole frame length (address to CRC) from the function code; 0 when not yet known.
        static int FrameLength(List<byte> b, int start)
        {
            int count = b.Count - start;
            switch (b[start + 1])
            {
                case 0x03:
                case 0x04:
                case 0x06:
                    return 8;
                case 0x10:
                    return count >= 7 ? 7 + b[start + 6] + 2 : 0;
                case 0x15:
                    return 3 + b[start + 2] + 2;
                default:
                    // Unknown function: the shortest prefix ending in its own CRC is the frame.
                    ushort crc = ModbusSlave.CrcByte(0xFFFF, b[start]);
                    for (int n = 4; n <= count && n <= 256; n++)
                    {
                        crc = ModbusSlave.CrcByte(crc, b[start + n - 3]);
                        if (b[start + n - 2] == (crc & 0xFF) && b[start + n - 1] == (crc >> 8))
                            return n;
                    }
                    return 0;
            }
        }
    }
}
