using SystemLogger;
using System;
using System.Linq;
using ConfigurationSettings.Resources;
using SerialDeviceInterfaces;
using ConfigurationSettings;
using DeviceDataModel.Profile;

namespace ConfigurationSettings
{
    /// <summary>
    /// This class contains the parsed device profiles read from
    /// the application configuration file.
    /// </summary>
    public class DeviceProfilesConfig : IDeviceProfilesConfig
    {
        /// <summary>
        /// static variable to represent odd parity string
        /// </summary>
        private const string ODD_PARITY = "ODD";

        /// <summary>
        /// static variable to represent even parity string
        /// </summary>
        private const string EVEN_PARITY = "EVEN";

        /// <summary>
        /// static variable to represent no parity string
        /// </summary>
        private const string NONE_PARITY = "NONE";

        /// <summary>
        /// variable to hold the class to read external configuration
        /// file.
        /// </summary>
        private IExternalConfigFileReader _configFileReader;

        /// <summary>
        /// logger variable for the class
        /// </summary>
        private ISystemLogWrapper _logger;

        #region public methods

        /// <summary>
        /// Method used to convert raw device profile information from
        /// config file to a device profile group that can
        /// be stored in the ApplicationState class.
        /// </summary>
        /// <returns></returns>
        public DeviceProfileGroup<DeviceReferenceDataProfile> GetDeviceProfiles()
        {
            // Returns null rather than throwing when any profile fails to convert, so callers must
            // check for null.
            DeviceProfileGroup<DeviceReferenceDataProfile> deviceProfiles = new DeviceProfileGroup<DeviceReferenceDataProfile>();

            // Ids start at 1 and follow file order: the first profile gets 1, the third gets 3.
            uint profileId = 0;

            // attempt to convert the raw file data
            // into the application device profile objects
            try
            {
                // loop through each profile and convert to model
                foreach (DeviceProfileModel deviceProfile in DeviceProfiles.profiles)
                {
                    LinkParity profileParity;
                    // Throws when default_parity is missing (null), which drops the whole group to
                    // null. Any unknown text falls through to no parity.
                    switch (deviceProfile.default_parity.ToUpper())
                    {
                        case ODD_PARITY:
                            profileParity = LinkParity.Odd;
                            break;

                        case EVEN_PARITY:
                            profileParity = LinkParity.Even;
                            break;

                        case NONE_PARITY:
                        // Unrecognised parity strings quietly map to None instead of failing.
                        default:
                            profileParity = LinkParity.None;
                            break;
                    }

                    LinkStopBits profileStopBits;
                    // Only 1 and 2 are recognised; any other count, such as 3, maps to None.
                    switch (deviceProfile.default_stop_bits)
                    {
                        case 1:
                            profileStopBits = LinkStopBits.One;
                            break;

                        case 2:
                            profileStopBits = LinkStopBits.Two;
                            break;

                        case 0:
                        default:
                            profileStopBits = LinkStopBits.None;
                            break;
                    }

                    // construct the profile object
                    deviceProfiles.AddDeviceProfile(new DeviceReferenceDataProfile(
                            ++profileId,
                            deviceProfile.name,
                            deviceProfile.short_name,
                            deviceProfile.brand,
                            deviceProfile.family,
                            deviceProfile.variant,
                            deviceProfile.type_id_address,
                            deviceProfile.type_id_length,
                            deviceProfile.type_id_value,
                            deviceProfile.type2_id_address,
                            deviceProfile.type2_id_length,
                            deviceProfile.type2_id_value,
                            deviceProfile.bootloader_address,
                            deviceProfile.bootloader_length,
                            deviceProfile.bootloader_value,
                            deviceProfile.client_bootloader_address,
                            deviceProfile.client_bootloader_length,
                            deviceProfile.client_bootloader_value,
                            deviceProfile.default_baud_rate,
                            deviceProfile.default_data_bits,
                            profileStopBits,
                            profileParity,
                            deviceProfile.vent_valve_close_option_enabled
                        )
                    );
                }
            }
            catch
            {
                // Logged only; the exception detail is discarded.
                _logger.Error(ResourceStrings.ParseProfilesFailure);
                deviceProfiles = null;
            }
            return deviceProfiles;
        }

        #endregion public methods

        #region constructors

        /// <summary>
        /// Constructor for the device profiles
        /// </summary>
        /// <param name="configFileReader">instance of the class to read configuration files</param>
        public DeviceProfilesConfig(IExternalConfigFileReader configFileReader, ISystemLogWrapper logger)
        {
            _configFileReader = configFileReader;
            _logger = logger;
            // Reading happens at construction, so a bad profiles file makes the constructor throw.
            // Conversion happens later in GetDeviceProfiles.
            LoadDeviceProfiles();
        }

        #endregion constructors

        #region protected methods

        /// <summary>
        /// loads all the device profiles configuration parameters from the file.
        /// </summary>
        private void LoadDeviceProfiles()
        {
            // attempt to load the device profiles information
            try
            {
                // read the raw profile data from the file resource
                string rawConfigData = _configFileReader.LoadRawConfigData(ResourceStrings.DeviceProfilesConfigFileName);

                // verify data was loaded before parsing
                if (String.IsNullOrEmpty(rawConfigData))
                {
                    _logger.Error(ResourceStrings.ProfilesConfigReadFailure);
                    throw new AppSettingsConfigException(ResourceStrings.ProfilesConfigReadFailure);
                }

                // create app configuration model
                DeviceProfiles = _configFileReader.DeserializeData<DeviceProfileGroupModel>(rawConfigData);

                // Reached only after deserialization succeeds.
                _logger.Info(ResourceStrings.LoadedDeviceProfiles);
            }
            catch (Exception e)
            {
                _logger.Error(ResourceStrings.ProfilesConfigLoadError);
                throw new AppSettingsConfigException(ResourceStrings.ProfilesConfigLoadError, e);
            }
        }


        #endregion protected methods

        #region private data

        /// <summary>
        /// list of device profiles that have been read
        /// from the application configuration file
        /// </summary>
        private DeviceProfileGroupModel DeviceProfiles { get; set; }

        #endregion private data
    }
}
