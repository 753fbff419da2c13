/*
 * Identifies and connects pumps through a Modbus framework and forwards their replies to a request
 * helper. CanConnect opens the channel at the requested address and identifies the pump, and if
 * that fails it scans an address range. Identification issues a high-priority read of a type-id,
 * alternative-id or bootloader register taken from the current device profile. It then waits
 * through the request helper for the reply that DataAvailable or ErrorResponse hands over, and
 * matches the reply text against the configured profiles. _identifiedDevicesData marks devices as
 * connected and also gates which replies DataAvailable passes on, so identification adds the
 * device before each read and removes it afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ConnectionManagerInterfaces;
using Common;
using ConnectionManager.Resources;
using ConfigurationSettingsInterfaces;
using DeviceDataModel;
using DeviceDataModel.Profile;
using ModbusDeviceInterfaces;
using PumpDataInterfaces;
using SerialDeviceInterfaces;
using SystemLogger;

namespace ConnectionManager
{
    public class SelronexPumpGateway : ISelronexPumpGateway, IPumpGateway, IPumpDataConsumer
    {
        private IAppSettingsConfig _settingsConfig;
        private readonly ISystemLogWrapper _logger;
        /// <summary>
        /// Index of the profile that CurrentDeviceProfile returns, which supplies the serial
        /// settings and the register addresses used for identification.
        /// </summary>
        private int _currentDeviceProfileIndex;

        private IPumpRequestHelper _requestHelper;
        private IModbusFrameworkController _modbusFramework;

        /// <summary>
        /// Set by CanConnect to the requested speed. Connect and address scanning reuse it, so
        /// Connect uses the speed of the last CanConnect call, or 38400 before any call.
        /// </summary>
        private uint BaudRate 
        {
            get; 
            set;
        } = DEFAULT_BAUD_RATE;

        /// <summary>
        /// Keyed by device id. A device counts as connected while its entry exists, and
        /// DataAvailable forwards replies only for ids present here.
        /// </summary>
        private readonly IDictionary<uint, DeviceData> _identifiedDevicesData = new ConcurrentDictionary<uint,DeviceData>();

        private const uint DEFAULT_BAUD_RATE = 38400;
        /// <summary>
        /// A profile register address equal to this value, like a zero length, marks that register
        /// as absent, and the matching request is not sent.
        /// </summary>
        private const ushort DEFAULT_ADDRESS = 0;
        /// <summary>
        /// Reply error code that GetIdentifiedPumpDeviceData treats as the pump answering from its
        /// bootloader, which switches identification to the bootloader registers.
        /// </summary>
        private const uint ModbusReturn_ExceptionCode = 2;
        private const int INITIAL_SCANNING_RETRY_ATTEMPTS = 0;
        private const int STANDARD_RETRY_ATTEMPTS = 3;
        /// <summary>
        /// Read timeout set on the channel at the start of every identification.
        /// </summary>
        private const int SCANNING_READ_TIMEOUT_IN_MS = 3000;
        /// <summary>
        /// Identification runs at most this many request cycles: the first with 0 retries and the
        /// second with 1.
        /// </summary>
        private const int MAX_SCAN_CYCLES = 2;

        /// <summary>
        /// Registers this object as the framework's data consumer and relays its
        /// ExceededDeviceErrorCount event, so construction already wires the gateway in for
        /// incoming data.
        /// </summary>
        public SelronexPumpGateway(IAppSettingsConfig settingsConfig, IModbusFrameworkController modbusFramework,
            IPumpRequestHelper requestHelper, ISystemLogWrapper logger)
        {
            _settingsConfig = settingsConfig;
            _requestHelper = requestHelper;
            _logger = logger;
            _modbusFramework = modbusFramework;
            _modbusFramework.RegisterDataConsumer(this);
            _modbusFramework.ExceededDeviceErrorCount += ExceededDeviceErrors;
            
        }

        /// <summary>
        /// Re-raises the framework event to this gateway's subscribers with the same device id and
        /// address; with no subscribers it does nothing.
        /// </summary>
        public void ExceededDeviceErrors(uint deviceID, uint deviceAddress)
        {
            if (ExceededDeviceErrorCount != null)
            {
                ExceededDeviceErrorCount(deviceID, deviceAddress);
            }
        }

        public event Action<uint, uint> ExceededDeviceErrorCount;

        /// <summary>
        /// DataBits, StopBits and Parity read the current profile on every access.
        /// </summary>
        private uint DataBits
        {
            get { return CurrentDeviceProfile.DefaultDataBits; }
        }

        private LinkStopBits StopBits
        {
          get { return CurrentDeviceProfile.DefaultStopBits; }
        }

        private LinkParity Parity
        {
            get { return CurrentDeviceProfile.DefaultParity; }
        }

        /// <summary>
        /// Returns identified device data or null. It returns null at once when the id is already
        /// connected. It also returns null when the channel does not open, or when neither the
        /// given address nor any scanned address identifies a pump. Any exception is logged at
        /// debug level and likewise gives null. The returned data is not registered as connected;
        /// Connect does that.
        /// </summary>
        public DeviceData CanConnect(DeviceData deviceData, ushort minAddress, ushort maxAddress, uint connectionSpeed)
        {
            DeviceData device = null;
            try
            {
                if (!IsConnected(deviceData.DeviceId))
                {
                    // Stored so later Connect and scan calls reuse this speed.
                    BaudRate = connectionSpeed;
                    if (_modbusFramework.Connect(deviceData.Channel, BaudRate, DataBits, Parity, StopBits, deviceData.DeviceAddress))
                    {
                        device = IdentifyPump(deviceData);
                        // if the user selected a device address and that address is a valid address for this pump, 
                        // don't bother with the scanning feature, just use the select address
                        if (device == null)
                        {
                            device = GetValidDeviceAddress(deviceData, minAddress, maxAddress, deviceData.DeviceAddress);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Debug(ex.Message);
                device = null;
            }
            return device;
        }

        // Excludes the provided device address from the search, because in can normally have already been scanned
        public DeviceData GetValidDeviceAddress(DeviceData deviceData, ushort minAddress, ushort maxAddress, ushort excludeAddress)
        {
            DeviceData device = null;

            // deviceData.DeviceAddress is overwritten with each candidate before identification,
            // because the identity request is sent to that address; it is left at the last address
            // tried. With min 1, max 3 and exclude 2, addresses 1 and 3 are tried, stopping at the
            // first that identifies a pump.
            for (ushort i = minAddress; i <= maxAddress; i++)
            {
                deviceData.DeviceAddress = i;
                if (i != excludeAddress && _modbusFramework.Connect(deviceData.Channel, BaudRate, DataBits, Parity, StopBits, i))
                {
                    device = IdentifyPump(deviceData);
                    if (device != null)
                    {
                        break;
                    }
                }
            }

            return device;
        }

        /// <summary>
        /// Opens the channel at the stored BaudRate and the device's address. On success it records
        /// the device as connected, replacing any earlier entry for its id; a false result leaves
        /// the dictionary unchanged. Framework exceptions are rethrown as
        /// SelronexPumpGatewayException.
        /// </summary>
        public bool Connect(DeviceData deviceData)
        {
            bool status = false;
            try
            {
                status = _modbusFramework.Connect(deviceData.Channel, BaudRate, DataBits, Parity, StopBits, deviceData.DeviceAddress);

                if (status)
                {
                    if (!_identifiedDevicesData.ContainsKey(deviceData.DeviceId))
                    {
                        _identifiedDevicesData.Add(deviceData.DeviceId, deviceData);
                    }
                    else
                    {
                        _identifiedDevicesData[deviceData.DeviceId] = deviceData;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new SelronexPumpGatewayException(ResourceStrings.DeviceConnectException, ex);
            }

            return status;
        }

        /// <summary>
        /// Closes the channel, then drops the id so IsConnected turns false and DataAvailable
        /// ignores later replies for it.
        /// </summary>
        public void Disconnect(DeviceData deviceData)
        {
            _modbusFramework.Disconnect(deviceData.Channel);
            if (_identifiedDevicesData.ContainsKey(deviceData.DeviceId))
            {
                _identifiedDevicesData.Remove(deviceData.DeviceId);
            }
        }

        public bool IsConnected(uint deviceId)
        {
            return _identifiedDevicesData.ContainsKey(deviceId);
        }

        /// <summary>
        /// Passed as the callback of every identification read. Replies for ids not in the
        /// dictionary are dropped and helper exceptions are swallowed, so a reply arriving after
        /// the device was removed is lost.
        /// </summary>
        public void DataAvailable(IPumpDataParameter parameter)
        {
            try
            {
                if (_identifiedDevicesData.ContainsKey(parameter.DeviceId))
                {
                    _requestHelper.ReceivedNewPumpData(parameter);
                }
            }
            catch (Exception ex)
            {
                // Device is disconnected while data is received
            }
        }

        /// <summary>
        /// No signal reaches the request helper here, so a thread waiting on this device is
        /// released only by other data or by its own wait timeout.
        /// </summary>
        public void NoResponse(ulong TransactionId)
        {
            // Not handled
        }

        /// <summary>
        /// Forwards the error as a parameter built with the error flag and the framework's error
        /// code, without checking the dictionary. The helper stores and signals it only if a
        /// request record exists, and the waiting identification step then branches on ErrorCode.
        /// </summary>
        public void ErrorResponse(uint deviceId, ulong TransactionId, uint errorCode)
        {
            _requestHelper.ReceivedNewPumpData(new PumpDataParameter(deviceId, true, errorCode));
        }

        public DeviceProfileGroup<DeviceReferenceDataProfile> SupportedDeviceProfiles
        {
            get { return _settingsConfig.DeviceProfiles; }
        }

        /// <summary>
        /// Looked up afresh from the settings on every access.
        /// </summary>
        private DeviceReferenceDataProfile CurrentDeviceProfile
        {
            get { return SupportedDeviceProfiles.GetDeviceProfile(_currentDeviceProfileIndex); }
        }

        private DeviceData IdentifyPump(DeviceData basicDeviceData)
        {
            // Every read during identification times out after 3000 ms.
            _modbusFramework.SetReadTimeoutMs(basicDeviceData.Channel, SCANNING_READ_TIMEOUT_IN_MS);

            DeviceData device = null;

            int retryAttempts = 0;
            try
            {
                // Cycle 0 runs with 0 retries and cycle 1 with 1, stopping at the first identified
                // device; two misses leave device null.
                for (int i = 0; i < MAX_SCAN_CYCLES; i++)
                {
                    retryAttempts = i;
                    _modbusFramework.SetRetryAttempts(basicDeviceData.Channel, retryAttempts);
                    device = GetIdentifiedPumpDeviceData(basicDeviceData);
                    if (device != null)
                    {
                        break;
                    }
                }
            }
            finally
            {
                // Runs even when identification throws. It removes the entry the request methods
                // added, leaving the id unregistered, and restores the standard 3 retries.
                _identifiedDevicesData.Remove(basicDeviceData.DeviceId);

                _modbusFramework.SetRetryAttempts(basicDeviceData.Channel, STANDARD_RETRY_ATTEMPTS);
            }

            return device; // will return null if not found, this call is used when scanning addresses to find pumps
        }

        /// <summary>
        /// Decision tree over the first reply. No request (register address or length zero), no
        /// reply within the helper's wait, or null input gives null.
        /// </summary>
        private DeviceData GetIdentifiedPumpDeviceData(DeviceData basicDeviceData)
        {
            DeviceData device = null;

            // Order matters: the request sets up the helper record and dictionary entry before the
            // wait, and the reply is read only after the wait returned true.
            if (basicDeviceData != null && RequestPumpIdData(basicDeviceData) && _requestHelper.WaitForPumpData(basicDeviceData.DeviceId))
            {
                IPumpDataParameter typeIdParam = _requestHelper.GetReceivedPumpData(basicDeviceData.DeviceId);
            
                // Code 2 is tested before ErrorOccurred, so this bootloader branch takes
                // precedence over the generic error branch below.
                if (typeIdParam.ErrorCode == ModbusReturn_ExceptionCode)
                {
                    // Pump in Bootloader, type request converted to Bootloader request
                    // Second try: request Bootloader type Id remotely
                    IPumpDataParameter bootloaderIdParam = RequestBootloader(basicDeviceData, false);
                    if (bootloaderIdParam != null && !bootloaderIdParam.ErrorOccurred)
                    {
                        // Get device data accordingly to Bootloader ID
                        device = FindFullDeviceDataFromBootloaderData(basicDeviceData, bootloaderIdParam, false);
                    }

                    if (device == null)
                    {
                        // The client bootloader registers are tried next, unless the family equals
                        // the nEXT family id ignoring case. A null family compares unequal, so the
                        // attempt is made.
                        if (basicDeviceData?.DeviceFamily?.ToUpper() != ResourceStrings.nEXTFamilyId.ToUpper())
                        {
                            IPumpDataParameter idParamWhileInClientBootloader = RequestBootloader(basicDeviceData, true);
                            if (idParamWhileInClientBootloader != null && !idParamWhileInClientBootloader.ErrorOccurred)
                            {
                                device = FindFullDeviceDataFromBootloaderData(basicDeviceData,
                                    idParamWhileInClientBootloader, true);
                            }
                        }
                    }
                }

                else if (!typeIdParam.ErrorOccurred)
                {
                    // Get device data accordingly to Type Id
                    device = FindFullDeviceData(basicDeviceData, typeIdParam);

                    // sometimes an S-family backing pump can return a wrong response when directly 
                    // addressed, we should perform additional action to ensure we get the correct data..
                    if (device == null)
                    {
                        device = ObtainAlternativeIdAddressPumpData(basicDeviceData);
                    }
                }
                else
                {
                    // Any other error reply also falls back to the alternative id register.
                    device = ObtainAlternativeIdAddressPumpData(basicDeviceData);
                }
            }
            return device;
        }

        // For some legacy iTG devices
        private DeviceData ObtainAlternativeIdAddressPumpData(DeviceData basicDeviceData)
        {
            DeviceData device = null;
            // Reads the Type2 id register. A missing reply or one with code 2 gives null, and any
            // other reply goes to profile matching.
            if (RequestAlternativePumpIdData(basicDeviceData) &&
                _requestHelper.WaitForPumpData(basicDeviceData.DeviceId))
            {
                IPumpDataParameter typeIdParam = _requestHelper.GetReceivedPumpData(basicDeviceData.DeviceId);

                if (typeIdParam.ErrorCode != ModbusReturn_ExceptionCode)
                {
                    device = FindAlternativeAddressFullDeviceData(basicDeviceData, typeIdParam);
                }
            }
            return device;
        }

        /// <summary>
        /// Returns the raw reply parameter, possibly an error one, or null when the register is
        /// absent or no reply arrives in time; callers check ErrorOccurred.
        /// </summary>
        private IPumpDataParameter RequestBootloader(DeviceData basicDeviceData, bool isClientInterface)
        {
            IPumpDataParameter bootloaderIdParam = null;
            if (RequestBootloaderIdData(basicDeviceData, isClientInterface) &&
                _requestHelper.WaitForPumpData(basicDeviceData.DeviceId))
            {
                bootloaderIdParam = _requestHelper.GetReceivedPumpData(basicDeviceData.DeviceId);
            }
            return bootloaderIdParam;
        }

        private bool RequestPumpIdData(DeviceData basicDeviceData)
        {
            // Masking keeps the low 16 bits of the profile address; for example, 70000 becomes
            // 4464.
            ushort typeIdReferenceAddress = (ushort) (CurrentDeviceProfile.TypeIdAddress & 0xFFFF);
            ushort typeIdReferenceAddressLength = CurrentDeviceProfile.TypeIdLength;
            bool status = false;

            if (typeIdReferenceAddress != DEFAULT_ADDRESS && typeIdReferenceAddressLength != 0)
            {
                // The helper record and dictionary entry are set before the read; a reply reaching
                // DataAvailable without them would be dropped or have no record to land in.
                _requestHelper.InitPumpRequestData(basicDeviceData.DeviceId, String.Empty, typeIdReferenceAddress, typeIdReferenceAddressLength, null);
                _identifiedDevicesData[basicDeviceData.DeviceId] = basicDeviceData;
                // The reply comes back through the DataAvailable callback, so true means only that
                // the read was issued.
                _modbusFramework.ReadHighPriorityData(basicDeviceData.DeviceId, basicDeviceData.DeviceAddress,
                    basicDeviceData.Channel, typeIdReferenceAddress, typeIdReferenceAddressLength,
                    DataAvailable);
           
                status = true;
            }
            return status;
        }

        private bool RequestAlternativePumpIdData(DeviceData basicDeviceData)
        {
            // Same set-up-then-read sequence as RequestPumpIdData, using the profile's Type2 id
            // register.
            ushort typeIdReferenceAddress = (ushort)(CurrentDeviceProfile.Type2IdAddress & 0xFFFF);
            ushort typeIdReferenceAddressLength = CurrentDeviceProfile.Type2IdLength;
            bool status = false;

            if (typeIdReferenceAddress != DEFAULT_ADDRESS && typeIdReferenceAddressLength != 0)
            {
                _requestHelper.InitPumpRequestData(basicDeviceData.DeviceId, String.Empty, typeIdReferenceAddress,
                    typeIdReferenceAddressLength, null);
                _identifiedDevicesData[basicDeviceData.DeviceId] = basicDeviceData;
                _modbusFramework.ReadHighPriorityData(basicDeviceData.DeviceId, basicDeviceData.DeviceAddress,
                    basicDeviceData.Channel, typeIdReferenceAddress, typeIdReferenceAddressLength,
                    DataAvailable);

                status = true;
            }
            return status;
        }

        private bool RequestBootloaderIdData(DeviceData basicDeviceData, bool isClientInterface)
        {
            ushort bootloaderReferenceAddress;
            ushort bootloaderReferenceAddressLength;

            // Chooses the client or standard bootloader register, then follows the same
            // set-up-then-read sequence as RequestPumpIdData.
            if (isClientInterface)
            {
                bootloaderReferenceAddress = (ushort)(CurrentDeviceProfile.ClientBootloaderAddress & 0xFFFF);
                bootloaderReferenceAddressLength = CurrentDeviceProfile.ClientBootloaderLength;
                
            }
            else
            {
                bootloaderReferenceAddress = (ushort)(CurrentDeviceProfile.BootloaderAddress & 0xFFFF);
                bootloaderReferenceAddressLength = CurrentDeviceProfile.BootloaderLength;
            }
            
            bool status = false;

            if (bootloaderReferenceAddress != DEFAULT_ADDRESS && bootloaderReferenceAddressLength != 0)
            {
                _requestHelper.InitPumpRequestData(basicDeviceData.DeviceId, String.Empty, bootloaderReferenceAddress, bootloaderReferenceAddressLength, null);
                _identifiedDevicesData[basicDeviceData.DeviceId] = basicDeviceData;
                _modbusFramework.ReadHighPriorityData(basicDeviceData.DeviceId, basicDeviceData.DeviceAddress,
                    basicDeviceData.Channel, bootloaderReferenceAddress, bootloaderReferenceAddressLength,
                    DataAvailable);
                status = true;
            }
            return status;
        }

        /// <summary>
        /// Builds a new DeviceData from the probed one and fills family, variant, type, brand and
        /// names from the profile whose type id matches; null when none matches.
        /// </summary>
        private DeviceData FindFullDeviceData(DeviceData basicDeviceData, IPumpDataParameter pumpData)
        {
            DeviceData fullDeviceData = null;
            DeviceReferenceDataProfile referenceProfile = FindReferenceProfileForDevice(pumpData, SupportedDeviceProfiles.DeviceProfiles);
            if (referenceProfile != null)
            {
                fullDeviceData = new DeviceData(basicDeviceData);
                fullDeviceData.DeviceFamily = referenceProfile.DeviceFamily;
                fullDeviceData.DeviceVariant = referenceProfile.DeviceVariant;
                fullDeviceData.DeviceType = referenceProfile.ProfileId;
                fullDeviceData.Brand = referenceProfile.Brand;
                fullDeviceData.Name = referenceProfile.Name;
                fullDeviceData.ShortName = referenceProfile.ShortName;
                fullDeviceData.VentValveCloseOptionEnabled = referenceProfile.VentValveCloseOptionEnabled;
            }
            return fullDeviceData;
        }

        /// <summary>
        /// Identical to FindFullDeviceData except that the profile is matched on the Type2 id.
        /// </summary>
        private DeviceData FindAlternativeAddressFullDeviceData(DeviceData basicDeviceData, IPumpDataParameter pumpData)
        {
            DeviceData fullDeviceData = null;
            DeviceReferenceDataProfile referenceProfile = FindAlternativeAddressReferenceProfileForDevice(pumpData, SupportedDeviceProfiles.DeviceProfiles);
            if (referenceProfile != null)
            {
                fullDeviceData = new DeviceData(basicDeviceData);
                fullDeviceData.DeviceFamily = referenceProfile.DeviceFamily;
                fullDeviceData.DeviceVariant = referenceProfile.DeviceVariant;
                fullDeviceData.DeviceType = referenceProfile.ProfileId;
                fullDeviceData.Brand = referenceProfile.Brand;
                fullDeviceData.Name = referenceProfile.Name;
                fullDeviceData.ShortName = referenceProfile.ShortName;
                fullDeviceData.VentValveCloseOptionEnabled = referenceProfile.VentValveCloseOptionEnabled;
            }
            return fullDeviceData;
        }

        /// <summary>
        /// Like FindFullDeviceData but matched on the bootloader id. It marks the device as in
        /// bootloader and leaves VentValveCloseOptionEnabled as the DeviceData constructor set it.
        /// </summary>
        private DeviceData FindFullDeviceDataFromBootloaderData(DeviceData basicDeviceData, IPumpDataParameter pumpData, bool clientInterface)
        {
            DeviceData fullDeviceData = null;
            DeviceReferenceDataProfile referenceProfile = FindReferenceProfileForBootloader(pumpData, SupportedDeviceProfiles.DeviceProfiles, clientInterface);
            if (referenceProfile != null)
            {
                fullDeviceData = new DeviceData(basicDeviceData);
                fullDeviceData.DeviceFamily = referenceProfile.DeviceFamily;
                fullDeviceData.DeviceVariant = referenceProfile.DeviceVariant;
                fullDeviceData.DeviceType = referenceProfile.ProfileId;
                fullDeviceData.Brand = referenceProfile.Brand;
                fullDeviceData.Name = referenceProfile.Name;
                fullDeviceData.ShortName = referenceProfile.ShortName;
                fullDeviceData.InBootloader = true;
            }
            return fullDeviceData;
        }

        /// <summary>
        /// Decodes the raw reply bytes as ASCII and trims trailing spaces before matching. The lock
        /// on this instance serializes matching across callers, and any exception yields null.
        /// </summary>
        private DeviceReferenceDataProfile FindReferenceProfileForDevice(IPumpDataParameter deviceTypeParam, IEnumerable<DeviceReferenceDataProfile> devices)
        {
            DeviceReferenceDataProfile referenceProfile = null;

            lock (this)
            {
                try
                {
                    if (deviceTypeParam != null && deviceTypeParam.RawData != null)
                    {
                        // get full pump type id
                        string deviceTypeId = ASCIIDataConverter.GetASCIIEncodedFromArray(deviceTypeParam.RawData).TrimEnd(' ');
                        referenceProfile = FindReferenceProfileForDeviceTypeData(deviceTypeId, devices);
                    }
                }
                catch
                {
                    //Ignore any matching exception, reference profile will return null
                }
            }

            return referenceProfile;
        }

        /// <summary>
        /// Same as FindReferenceProfileForDevice, but matched against Type2 reference values.
        /// </summary>
        private DeviceReferenceDataProfile FindAlternativeAddressReferenceProfileForDevice(IPumpDataParameter deviceTypeParam, IEnumerable<DeviceReferenceDataProfile> devices)
        {
            DeviceReferenceDataProfile referenceProfile = null;

            lock (this)
            {
                try
                {
                    if (deviceTypeParam != null && deviceTypeParam.RawData != null)
                    {
                        // get full pump type id
                        string deviceTypeId = ASCIIDataConverter.GetASCIIEncodedFromArray(deviceTypeParam.RawData).TrimEnd(' ');
                        referenceProfile = FindAlternativeReferenceProfileForDeviceTypeData(deviceTypeId, devices);
                    }
                }
                catch
                {
                    //Ignore any matching exception, reference profile will return null
                }
            }

            return referenceProfile;
        }

        /// <summary>
        /// Unlike the two type-id lookups, a match exception here is logged at debug level; a null
        /// reply still gives null.
        /// </summary>
        private DeviceReferenceDataProfile FindReferenceProfileForBootloader(IPumpDataParameter bootloader, IEnumerable<DeviceReferenceDataProfile> devices, bool clientInterface)
        {
            DeviceReferenceDataProfile referenceProfile = null;

            lock (this)
            {
                try
                {
                    if (bootloader != null)
                    {
                        // get full model
                        string bootloaderId = ASCIIDataConverter.GetASCIIEncodedFromArray(bootloader.RawData).TrimEnd(' ');
                        referenceProfile = FindReferenceProfileForBootloaderData(bootloaderId, devices, clientInterface);
                    }
                }
                catch
                {
                    _logger.Debug(ResourceStrings.DeviceTypeMatchException);
                }
            }

            return referenceProfile;
        }

        private DeviceReferenceDataProfile FindReferenceProfileForDeviceTypeData(string deviceTypeId, IEnumerable<DeviceReferenceDataProfile> devices)
        {
            DeviceReferenceDataProfile referenceProfile = null;

            // Profiles are tried in configured order, so when several match, the earliest is used.
            foreach (DeviceReferenceDataProfile profile in devices)
            {
                try
                {
                    // The reply is compared as a prefix. For example, with TypeIdLength 8 and a
                    // 5-character reply, the 5 reply characters are compared with 8 reference
                    // characters, with trailing spaces ignored on both sides. Profiles whose reference value is
                    // shorter than the length throw and are skipped.
                    ushort length = (ushort)Math.Min(profile.TypeIdLength, deviceTypeId.Length);
                    if (deviceTypeId.Substring(0, length).TrimEnd(' ') == profile.TypeIdReferenceValue.Substring(0, profile.TypeIdLength).TrimEnd(' '))
                    {
                        referenceProfile = profile;
                        break;
                    }
                }
                catch
                {}
            }
            return referenceProfile;
        }

        private DeviceReferenceDataProfile FindAlternativeReferenceProfileForDeviceTypeData(string deviceTypeId, IEnumerable<DeviceReferenceDataProfile> devices)
        {
            DeviceReferenceDataProfile referenceProfile = null;

            // Same prefix rule as the type-id match, using Type2IdLength and
            // Type2IdReferenceValue. A 4-character reply is compared with the first Type2IdLength
            // reference characters after both are trimmed, and the first matching profile wins.
            foreach (DeviceReferenceDataProfile profile in devices)
            {
                try
                {
                    ushort length = (ushort)Math.Min(profile.Type2IdLength, deviceTypeId.Length);
                    if (deviceTypeId.Substring(0, length).TrimEnd(' ') == profile.Type2IdReferenceValue.Substring(0, profile.Type2IdLength).TrimEnd(' '))
                    {
                        referenceProfile = profile;
                        break;
                    }
                }
                catch
                { }
            }
            return referenceProfile;
        }

        private DeviceReferenceDataProfile FindReferenceProfileForBootloaderData(string bootloaderId, IEnumerable<DeviceReferenceDataProfile> devices, bool clientInterface)
        {
            DeviceReferenceDataProfile referenceProfile = null;

            foreach (DeviceReferenceDataProfile profile in devices)
            {
                try
                {
                    ushort length;
                    string referenceValue;
                    if (clientInterface)
                    {
                        length = profile.ClientBootloaderLength;
                        referenceValue = profile.ClientBootloaderReferenceValue;
                    }
                    else
                    {
                        length = profile.BootloaderLength;
                        referenceValue = profile.BootloaderReferenceValue;
                    }
                    // Unlike the type-id matches, both sides are cut to exactly the profile length
                    // and not trimmed, so a reply shorter than that length throws and the profile
                    // is skipped. With length 4, a reply "ABCD1" matches a reference starting
                    // "ABCD".
                    if (bootloaderId.Substring(0, length) == referenceValue.Substring(0, length))
                    {
                        referenceProfile = profile;
                        break;
                    }
                }
                catch
                { }
            }
            return referenceProfile; 
        }
    }
}
