/*
 * Finds serial port names for attached devices. GetAvailablePorts first runs a WMI query through a
 * CIM session for Plug and Play entities of one fixed device class whose device ID contains a
 * fixed text. It passes each entity name containing "COM" through ParsePortName, which cuts out
 * the "COMn" part. If that query fails or yields nothing, it falls back to the names SerialPort
 * reports. Both methods are static and keep no state.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using Microsoft.Management.Infrastructure;

namespace ConnectionManager
{
    public class PortDetector
    {
        private const string COM_PORT_ID = "COM" ;
        private const string ROOT_CIMV2_MODEL = "root\\cimv2";
        private const string QUERY_TYPE = "WQL";
        private const string WMI_QUERY = "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\" AND DeviceId LIKE \"%FTDI%\"";

        /// <summary>
        /// Returns "COM" plus the run of digits right after the first "COM" in the text. The result
        /// is empty for null or empty text, when no digits follow, or when "COM" is missing or sits
        /// at index 0. For "USB Serial Port (COM12)" the index is 17, TakeWhile reads "12" and
        /// stops at ")", and the result is "COM12".
        /// </summary>
        public static string ParsePortName(string textToParse)
        {
            string portName = string.Empty;
            if (!String.IsNullOrEmpty(textToParse))
            {
                int comIdStartPosition = textToParse.IndexOf(COM_PORT_ID);
                if (comIdStartPosition > 0) //For some reason COM catpion is at the end of the string rather than in the below of the returned object
                {
                    var startPosition = comIdStartPosition + COM_PORT_ID.Length;
                    string number =
                        new string(textToParse.Substring(startPosition)
                        .TakeWhile(char.IsDigit).ToArray());
                    if (!String.IsNullOrEmpty(number))
                    {
                        portName = COM_PORT_ID + number;
                    }
                }
            }

            return portName;
        }

        public static IEnumerable<string> GetAvailablePorts()
        {
            bool error = false;

            IList<string> ports = new List<string>();
            try
            {
                using (var session = CimSession.Create(null))
                {
                    var ciList = session.QueryInstances(ROOT_CIMV2_MODEL, QUERY_TYPE, WMI_QUERY);
                    if (ciList != null)
                    {
                        var posts = from ci in ciList
                                    let name =
                                        ci.CimInstanceProperties["Name"].Value.ToString() ?? ""
                                    where name.IndexOf(COM_PORT_ID) > 0
                                    select name;

                        foreach (var item in posts)
                        {
                            ports.Add(ParsePortName(item));
                        }
                    }
                }
            }
            catch
            {
                error = true;
            }

            // Any exception sets error, including one thrown while the lazy query is enumerated in
            // the foreach. In that case, or when nothing matched, the list is replaced wholesale
            // by the SerialPort names. If that call also throws, whatever was collected so far is
            // returned.
            if (error || ports.Count == 0)
            {
                try
                {
                    ports = SerialPort.GetPortNames();
                }
                catch
                {
                    
                }
            }

            return ports;
        }
    }
}
