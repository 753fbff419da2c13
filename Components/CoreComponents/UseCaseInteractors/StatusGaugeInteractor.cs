/*
 * Polls status and gauge parameter values from a gateway on a fixed timer while a device is
 * active. The broker's active-device notifications switch the timer on and off. ReadGaugeParamData
 * does one immediate read and stores the handler and parameter list, and each tick then repeats
 * that read for the current active device. Ticks do nothing until both an active device and a
 * stored parameter list exist.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using ConnectionManagerInterfaces;
using CoreComponents.BoundaryInterfaces;
using DeviceDataModel;
using PumpDataInterfaces;

namespace CoreComponents.UseCaseInteractors
{
    /// <summary>
    /// This Object is responsible for reading Status and Gauge Parameter Data from gateway.
    /// This is a continuous activity, once this object is started for active device it keeps reading the status and gauge paramter data.
    /// </summary>
    public class StatusGaugeInteractor : IStatusGaugeInteractor
    {
        /// <summary>
        /// 12000 ms means one background read every 12 seconds.
        /// </summary>
        private const int REQUEST_INTERVAL_IN_MS = 12000; 

        private Timer _readTimer;

        private IStatusGaugeGateway _gateway { get; set; }
        private IDeviceConnectionBroker _connectionBroker;

        private Action<IPumpDataParameter> _dataAvailableHandler;
        private DeviceData _activeDevice;

        private ICollection<StatusGaugeParamLimitValues> _itemsToRead;

        public StatusGaugeInteractor(IStatusGaugeGateway gateway, IDeviceConnectionBroker connectionBroker)
        {
            _gateway = gateway;
            _connectionBroker = connectionBroker;

            _connectionBroker.RegisterForActiveDeviceNotification(ActiveDeviceChangedNotification);

            // The timer repeats on each interval but starts disabled; only an active-device
            // notification enables it.
            _readTimer = new Timer(REQUEST_INTERVAL_IN_MS);
            _readTimer.Elapsed += new ElapsedEventHandler(OnReadGaugeParams);
            _readTimer.AutoReset = true;
            _readTimer.Enabled = false;
        }

        private void ActiveDeviceChangedNotification(DeviceData deviceData)
        {
            _activeDevice = deviceData;
            if(_activeDevice == null)
            {
                _readTimer.Enabled = false;
            }
            else
            {
                _readTimer.Enabled = true;
            }
        }

        /// <summary>
        /// A call with a null handler or a null or empty list is ignored and leaves earlier
        /// settings in place. Otherwise the device values passed in are used only for this first
        /// read.
        /// </summary>
        public void ReadGaugeParamData(Action<IPumpDataParameter> DataAvailableHandler, uint deviceID, ushort deviceAddress, string channel, ICollection<StatusGaugeParamLimitValues> paramItemsToRead)
        {
            if(DataAvailableHandler != null && paramItemsToRead != null && paramItemsToRead.Count > 0)
            {
                this._dataAvailableHandler = DataAvailableHandler;
                this._itemsToRead = paramItemsToRead;
                this._gateway.ReadGaugeParamData(this._dataAvailableHandler, deviceID, deviceAddress, channel, paramItemsToRead);
            }
            
        }

        private void OnReadGaugeParams(object source, ElapsedEventArgs e)
        {
            if(_activeDevice != null && _itemsToRead != null)
            {
                // Ticks use the active device's ID, address and channel, not those last passed to
                // ReadGaugeParamData.
                this._gateway.ReadGaugeParamData(_dataAvailableHandler, _activeDevice.DeviceId, _activeDevice.DeviceAddress, _activeDevice.Channel, _itemsToRead);
            }
        }
    }
}
