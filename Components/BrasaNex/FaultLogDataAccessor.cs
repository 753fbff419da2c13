/*
 * Reads a device's fault log through a Modbus driver and keeps the reader pointed at whichever
 * device the connection broker reports as active. The constructor subscribes to active-device
 * notifications, and Start builds a new reader, gives it the last known device, opens it on the
 * driver and runs identification. IdentifyClient and EnumerateLogEntries forward to that reader,
 * so they need Start to have run first.
 */
using System;
using System.IO;
using ModbusDeviceInterfaces;
using PumpDataInterfaces;
using DeviceDataModel;
using DeviceDataModel.FaultLog;
using ConnectionManagerInterfaces;
using SystemLogger;
using DeviceDataModel.History;
using DeviceDataModel.Identity;

namespace BrasaNex
{
    public class FaultLogDataAccessor : IFaultLogDataAccessor
    {
        private IModbusFrameworkController _driver;
        private IFaultLogDataReader _reader;
        private IDeviceConnectionBroker _connectionBroker;
        private DeviceData _currentDevice;
        private ISystemLogWrapper _logger;

        public FaultLogDataAccessor(IModbusFrameworkController driver, IDeviceConnectionBroker connectionBroker, ISystemLogWrapper logger)
        {
            _driver = driver;
            _connectionBroker = connectionBroker;
            // Subscribing here means device changes that arrive before Start are still cached in
            // _currentDevice.
            _connectionBroker.RegisterForActiveDeviceNotification(HandleActiveDeviceChanged);
            _logger = logger;
        }

        public void Stop()
        {
            if (_reader != null)
            {
                _reader.Close();
            }
        }

        public void Start(Action<PumpIdData, PumpHistory, DriveHistory, FullScaleValues> handler)
        {
            _reader = new FaultLogDataReader(_logger, null);
            // The cast to object makes this a plain reference null check, bypassing any overloaded
            // operator on DeviceData.
            if ((object)_currentDevice != null)
            {
                _reader.CurrentDevice = _currentDevice;
            }
            _reader.Open(_driver);
            _reader.Identify(handler);
        }

        public void IdentifyClient(Action<PumpIdData, PumpHistory, DriveHistory, FullScaleValues> handler)
        {
            _reader.IdentifyClient(handler);
        }

        public void EnumerateLogEntries(Action<FaultLogEntry> handler)
        {
            _reader.EnumerateLogEntries(handler);
        }

        public void Save(string path, string text)
        {
            FileStream file;
            // FileMode.Create replaces any existing file at the path.
            file = new FileStream(path, System.IO.FileMode.Create, FileAccess.Write);
            System.IO.StreamWriter streamWriter = new StreamWriter(file);
            streamWriter.Write(text);
            streamWriter.Close();
            file.Close();
        }

        public void HandleActiveDeviceChanged(DeviceData deviceData)
        {
            _currentDevice = deviceData;
            // Before Start there is no reader, so the device is only cached until Start applies
            // it.
            if (_reader != null)
            {
                _reader.CurrentDevice = deviceData;
            }
        }
    }
}
