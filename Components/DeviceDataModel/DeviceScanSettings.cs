using System.Collections.Generic;

namespace DeviceDataModel
{
    /// <summary>
    /// Settings that are used for a Device scan operation
    /// </summary>
    public class DeviceScanSettings
    {
        /// <summary>
        /// Get the brand Hint
        /// </summary>
        public string BrandHint { get; private set; }

        /// <summary>
        /// Get the channel Hint
        /// </summary>
        public string ChannelHint { get; private set; }

        /// <summary>
        /// Get the supported brands to scan for
        /// </summary>
        public IEnumerable<string> SupportedBrands { get; set; }

        /// <summary>
        /// DeviceScanSettings contructor
        /// </summary>
        public DeviceScanSettings(string brandHint, string channelHint, IEnumerable<string> supportedBrands)
        {
            // The hints have no setters after construction; SupportedBrands is stored as given,
            // without copying.
            BrandHint = brandHint;
            ChannelHint = channelHint;
            SupportedBrands = supportedBrands;
        }
    }
}
