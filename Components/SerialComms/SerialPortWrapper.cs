/*
 * Wraps a System.IO.Ports.SerialPort that is created lazily by Open from settings stored at
 * construction, and translates between the link-level parity and stop-bit enums and the
 * System.IO.Ports ones. Open and Close both lock on the instance, so they cannot run at the same
 * time. Open creates and opens the port, or reopens an existing closed one; Close closes the port
 * and drops it so the next Open builds a new one. Failures are logged instead of thrown: Open
 * returns false, and Close logs only IOExceptions. Dispose simply calls Close.
 */
using System;
using System.Collections.Generic;
using SystemLogger;
using System.IO.Ports;
using SerialComms.Resources;
using SerialDeviceInterfaces;

namespace SerialComms
{
    public sealed class SerialPortWrapper : ISerialPortWrapper, IDisposable
    {
        /// <summary>
        /// Returns the port names the system reports right now, which may be an empty list.
        /// </summary>
        public static IEnumerable<String> GetNamesOfAvailableSerialPorts() => SerialPort.GetPortNames();

        public String PortName { get; private set; }

        private int _baudRate;
        public int BaudRate
        {
            get => _baudRate;
            set
            {
                // The value is kept even when no port exists, so Open uses it when it creates the
                // port; if a port already exists, the change applies to it at once.
                _baudRate = value;
                if (Port != null) { Port.BaudRate = _baudRate; }
            }
        }

        public int DataBits { get; private set; }

        private Parity _parity;
        public LinkParity Parity
        {
            get
            {
                switch (_parity)
                {
                    case System.IO.Ports.Parity.Odd: return LinkParity.Odd;
                    case System.IO.Ports.Parity.Even: return LinkParity.Even;
                    // Any other System.IO.Ports value, such as Mark or Space, reads back as None.
                    case System.IO.Ports.Parity.None: default: return LinkParity.None;
                }
            }
            private set
            {
                switch (value)
                {
                    case LinkParity.Odd: _parity = System.IO.Ports.Parity.Odd; break;
                    case LinkParity.Even: _parity = System.IO.Ports.Parity.Even; break;
                    case LinkParity.None: default: _parity = System.IO.Ports.Parity.None; break;
                }
            }
        }

        private StopBits _stopBits;
        public LinkStopBits StopBits
        {
            get
            {
                switch (_stopBits)
                {
                    case System.IO.Ports.StopBits.One: return LinkStopBits.One;
                    case System.IO.Ports.StopBits.Two: return LinkStopBits.Two;
                    case System.IO.Ports.StopBits.None: default: return LinkStopBits.None;
                }
            }
            private set
            {
                switch (value)
                {
                    case LinkStopBits.One: _stopBits = System.IO.Ports.StopBits.One; break;
                    case LinkStopBits.Two: _stopBits = System.IO.Ports.StopBits.Two; break;
                    case LinkStopBits.None: default: _stopBits = System.IO.Ports.StopBits.None; break;
                }
            }
        }

        private SerialPort _port;
        public SerialPort Port
        {
            get => _port;
            private set => _port = value;
        }

        /// <summary>
        /// Read and write timeout in milliseconds, applied to each port that Open creates.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 2000;

        private ISystemLogWrapper _logger;

        public SerialPortWrapper(
            String portName, int baudRate, int dataBits,
            LinkParity parity, LinkStopBits stopBits,
            ISystemLogWrapper logger)
        {
            PortName = portName;
            BaudRate = baudRate;
            DataBits = dataBits;
            Parity = parity;
            StopBits = stopBits;

            _logger = logger;
        }

        public bool Open()
        {
            lock (this)
            {
                try
                {
                    if (Port == null)
                    {
                        // Uses the stored fields as they are at this moment, so settings changed
                        // before Open take effect here.
                        Port = new SerialPort(PortName, BaudRate, _parity, DataBits, _stopBits)
                        {
                            ReadTimeout = DEFAULT_TIMEOUT,
                            WriteTimeout = DEFAULT_TIMEOUT
                        };
                        Port.Open();
                    }
                    else if (!Port.IsOpen)
                    {
                        // Reached when an earlier Open assigned the port but Port.Open threw, so
                        // the retry reuses that same port object.
                        Port.Open();
                    }
                }
                catch
                {
                    _logger.Log(LogLevel.Error, ResourceStrings.SerialPortOpenException);
                    return false;
                }

                return true;
            }
        }

        public void Close()
        {
            lock (this)
            {
                try
                {
                    // Clearing the field afterwards makes the next Open build a new port; if Close
                    // throws, the field keeps the old port.
                    if (Port != null)
                    {
                        _port.Close();
                        _port = null;
                    }
                }
                catch (System.IO.IOException)
                {
                    _logger.Log(LogLevel.Error, ResourceStrings.SerialPortCloseIOException);
                }
            }
        }

        public void Dispose() => Close();
    }
}
