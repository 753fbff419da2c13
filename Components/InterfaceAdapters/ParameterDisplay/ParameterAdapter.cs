/*
 * Connects parameter presenters to the parameter-read interactor. It tracks the active device
 * through the connection broker's notifications, fills the first presenter's FullParameterSet from
 * settings, and moves selected parameters between FullParameterSet and ParameterSet. Reads go out
 * as a request whose DataAvailableHandler points back at ParameterViewDataAvailable. That method
 * decodes each reply and writes the text into the first registered presenter's ParameterSet,
 * matching on a "0x" plus four-hex-digit address string. A presenter must be registered and a
 * device reported before InitGrid or a reply can do anything.
 */
using ConfigurationSettingsInterfaces;
using ConnectionManagerInterfaces;
using CoreComponents.BoundaryInterfaces;
using CoreComponents.UseCaseInteractors;
using DeviceDataModel;
using Profile = DeviceDataModel.Profile;
using InterfaceAdapters.Converters;
using InterfaceAdapters.Presenters;
using InterfaceAdapters.Resources;
using PumpDataInterfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace InterfaceAdapters.ParameterDisplay
{
    public class ParameterAdapter : IParameterAdapter
    {
        private List<IParameterPresenter> _presenters = new List<IParameterPresenter>();

        private IParameterViewInteractor _interactor { get; set; } = null;

        private IAppSettingsConfig _settingsConfig = null;

        private IDeviceConnectionBroker _connectionBroker = null;

        private DeviceData _activeDevice = null;

        private Dictionary<string, ushort[]> _dataItemValuesCache = new Dictionary<string, ushort[]>();

        public ParameterAdapter(IAppSettingsConfig settingsConfig, IParameterViewGateway monitorGateway, IPumpMonitorGateway pumpMonitorGateway, IDeviceConnectionBroker connectionBroker, IParameterViewInteractor requestHandler )
        {
            _interactor = requestHandler;

            _connectionBroker = connectionBroker;
            _settingsConfig = settingsConfig;

            _connectionBroker.RegisterForActiveDeviceNotification(DeviceChangedHandler);
        }

        /// <summary>
        /// Keeps only the latest device, so every later read or grid build uses whichever device
        /// was active at call time.
        /// </summary>
        private void DeviceChangedHandler(DeviceData deviceData)
        {
            _activeDevice = deviceData;
        }

        public void ReadParamValue(ObservableCollection<DisplayParameter> paramCollection)
        {

            // The callback is set on the request so replies come back into
            // ParameterViewDataAvailable; the request carries the device current at this moment.
            ParameterViewRequestMessage request = new ParameterViewRequestMessage(ParameterViewRequestRequestType.ReadParamData);
            request.DataAvailableHandler = ParameterViewDataAvailable;
            request.Device = _activeDevice;

            // Each displayed parameter is copied into a plain UserParameter, so the interactor
            // gets a separate list and never sees the observable collection.
            ICollection<UserParameter> param = new List<UserParameter>();
            foreach (DisplayParameter item in paramCollection)
            {
                param.Add(new UserParameter() { Address = item.Address, Name = item.Name, Value = item.Value, Selected = item.Selected });
            }
            // With no interactor, the request is dropped silently.
            _interactor?.ReadParamData(request, param);
        }



        /// <summary>
        /// Decodes one register reply into text and stores it on each matching displayed parameter
        /// of the first presenter.
        /// </summary>
        public void ParameterViewDataAvailable(IPumpDataParameter rxData)
        {
            string[] finalValue = new string[] { string.Empty };
            double valueCollected = 0;
            // A profile with a DecodeFormatter marks text data: the raw words are read as ASCII
            // and NUL characters are stripped, since they pad the string.
            if(_settingsConfig.DeviceParameterConfig.DeviceParameters.FirstOrDefault(x => x.Register == rxData.RawAddress).DecodeFormatter != null)
            { 
                finalValue[0] = CommonDataConverter.GetASCIIEncodedFromArray(rxData.RawData);
                if (finalValue[0].Contains('\0'))
                {
                    finalValue[0] = finalValue[0].Replace("\0", string.Empty);
                }
            }
            else
            {
                // A one-register reply is shown as its plain number.
                valueCollected = rxData.RawData[0];
                if (rxData.RawData.Length > 1)
                {
                    // Longer replies are spread to two bytes per register and reversed, and the
                    // first four bytes form one unsigned 32-bit number, so only four bytes of the
                    // reply contribute.
                    byte[] rawData = new byte[rxData.RawData.Length * 2]; 
                    Common.ByteArrayConverter.FromArrayU16(rxData.RawData, rawData, 0, true);
                    Array.Reverse(rawData);
                    valueCollected = (double)BitConverter.ToUInt32(rawData, 0);
                }
                finalValue[0] = string.Format("{0}", valueCollected);
            }
            foreach (DisplayParameter parameter in _presenters.First().ParameterSet)
            {
                // The reply address is formatted the way InitGrid builds addresses, so register
                // 256 matches "0x0100"; every parameter with that address is updated.
                if (parameter.Address == "0x" + int.Parse(rxData.RawAddress.ToString()).ToString("X4"))
                {
                    parameter.Value = finalValue[0];
                }
            }
        }

        public void RegisterPresenter(IParameterPresenter presenter)
        {
            _presenters.Add(presenter);
        }

        public void InitGrid()
        {
            if (_activeDevice != null)
            {
                try
                {
                    // Uses the parameter-view display config that lists a pump with the active
                    // device's family and variant. Each element is resolved to a profile by
                    // identifier, and its title and register address go into the first presenter's
                    // FullParameterSet. Elements without a profile are skipped, and if no display
                    // matches, the exception is caught and nothing is added.
                    foreach (Element display in _settingsConfig.DisplayParamsForParameterView.Displays.Where(x => x.Id == ResourceStrings.ParameterViewConfigId && x.Pumps.Any(y => y.Family == _activeDevice.DeviceFamily && y.Variant == _activeDevice.DeviceVariant)).FirstOrDefault().Elements)
                    {
                        IEnumerable<Profile.DeviceParameterProfile> paraMeter = _settingsConfig.DeviceParameterConfig.DeviceParameters.Where(x => x.Identifier == display.Parameter);
                        if (paraMeter != null && paraMeter.Any())
                        {
                            _presenters.FirstOrDefault().FullParameterSet.Add(new DisplayParameterView() { Name = display.Title, Address = "0x" + paraMeter.FirstOrDefault().Register.ToString("X4") });
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Moves each selected entry from FullParameterSet to ParameterSet, then requests values
        /// for everything now displayed, not just the new entries.
        /// </summary>
        public void AddParametersToView(IParameterPresenter presenter)
        {
            // ToList takes a snapshot first, because the loop removes items from the collection it
            // filters.
            foreach (DisplayParameterView paramName in presenter.FullParameterSet.Where(item => item.Selected == true).ToList())
            {
                DisplayParameter actualParam = new DisplayParameter();
                DisplayParameterView fullParam = new DisplayParameterView();
                Profile.DeviceParameterProfile para = _settingsConfig.DeviceParameterConfig.DeviceParameters.FirstOrDefault(x => x.DisplayName == paramName.Name);
                if (paramName?.Name != null)
                {
                    actualParam.Address = paramName.Address;
                    actualParam.Name = paramName.Name;
                    presenter.ParameterSet.Add(actualParam);
                    fullParam = paramName;
                }
                presenter.FullParameterSet.Remove(fullParam);
            }
            ReadParamValue(presenter.ParameterSet);
        }

        public void RemoveParametersFromView(IParameterPresenter presenter)
        {
            // ToList snapshots the selection, because entries are removed from ParameterSet inside
            // the loop.
            foreach (DisplayParameter paramName in presenter.ParameterSet.Where(item => item.Selected == true).ToList())
            {
                DisplayParameterView fullParam = new DisplayParameterView();
                DisplayParameter actualParam = new DisplayParameter();
                // The profile is found by its formatted register; only entries that match one are
                // copied back to FullParameterSet and removed from the display. No read is issued
                // here.
                Profile.DeviceParameterProfile para = _settingsConfig.DeviceParameterConfig.DeviceParameters.FirstOrDefault(x => string.Format("0x{0:X4}", x.Register) == paramName.Address);
                if (para?.Register != null)
                {
                    fullParam.Address = paramName.Address;
                    fullParam.Name = paramName.Name;
                    presenter.FullParameterSet.Add(fullParam);
                    actualParam = paramName;
                }
                presenter.ParameterSet.Remove(actualParam);
            }
        }
    }
}
