// Stand-in for the NModbus-style Modbus master API (not served on the package registry),
// written for this project.
using System;
using System.IO;
using System.IO.Ports;

namespace Modbus.Device
{
    /// <summary>
    /// Sends RTU frames on a serial port and reads back the responses, retrying on timeouts
    /// and corrupt frames.
    /// </summary>
    public class ModbusSerialTransport
    {
        private const int MaxFrameLength = 256;

        private readonly SerialPort _port;

        internal ModbusSerialTransport(SerialPort port)
        {
            _port = port;
            Retries = 3;
        }

        /// <summary>Read timeout in milliseconds; this is the serial port's own ReadTimeout.</summary>
        public int ReadTimeout
        {
            get { return _port.ReadTimeout; }
            set { _port.ReadTimeout = value; }
        }

        /// <summary>How many times a failed exchange is tried again before its exception is thrown.</summary>
        public int Retries { get; set; }

        /// <summary>
        /// Sends a request frame (address + PDU, no CRC) and returns the checked response frame,
        /// CRC included. bytesRemaining gets the first 4 response bytes and returns how many
        /// more bytes (CRC included) the normal response has.
        /// </summary>
        internal byte[] Exchange(byte[] request, Func<byte[], int> bytesRemaining)
        {
            int attempt = 0;
            while (true)
            {
                try
                {
                    return ExchangeOnce(request, bytesRemaining);
                }
                catch (Exception ex) when (ex is TimeoutException || ex is IOException)
                {
                    if (attempt++ >= Retries)
                    {
                        throw;
                    }
                }
            }
        }

        private byte[] ExchangeOnce(byte[] request, Func<byte[], int> bytesRemaining)
        {
            byte[] frame = new byte[request.Length + 2];
            Array.Copy(request, frame, request.Length);
            ushort crc = Crc16(frame, request.Length);
            frame[request.Length] = (byte)(crc & 0xFF);
            frame[request.Length + 1] = (byte)(crc >> 8);

            _port.DiscardInBuffer();
            _port.Write(frame, 0, frame.Length);

            byte[] head = new byte[4];
            ReadExactly(head, 0, 4);

            // An exception response (function code | 0x80) is 5 bytes in all.
            int length = (head[1] & 0x80) != 0 ? 5 : 4 + bytesRemaining(head);
            if (length < 4 || length > MaxFrameLength)
            {
                throw new IOException("Invalid response length " + length + ".");
            }

            byte[] response = new byte[length];
            Array.Copy(head, response, 4);
            ReadExactly(response, 4, length - 4);

            ushort expected = Crc16(response, length - 2);
            ushort actual = (ushort)(response[length - 2] | (response[length - 1] << 8));
            if (expected != actual)
            {
                throw new IOException(string.Format("Response CRC mismatch: expected 0x{0:X4}, received 0x{1:X4}.",
                    expected, actual));
            }

            if (response[0] != request[0] || (response[1] & 0x7F) != request[1])
            {
                throw new IOException(string.Format("Response {0:X2} {1:X2} does not match request {2:X2} {3:X2}.",
                    response[0], response[1], request[0], request[1]));
            }

            if ((response[1] & 0x80) != 0)
            {
                throw new SlaveException(request[1], response[2]);
            }

            return response;
        }

        private void ReadExactly(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int read = _port.Read(buffer, offset, count);
                offset += read;
                count -= read;
            }
        }

        internal static ushort Crc16(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }
    }
}
