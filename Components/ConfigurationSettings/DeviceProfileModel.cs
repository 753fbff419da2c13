using System;

namespace ConfigurationSettings
{
    /// <summary>
    /// Binding device for application profile
    /// </summary>
    public class DeviceProfileModel
    {
        /// <summary>
        /// device profile name
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// short name for device profile
        /// </summary>
        public string short_name { get; set; }

        /// <summary>
        /// device profile family
        /// </summary>
        public string family { get; set; }

        /// <summary>
        /// device profile variant
        /// </summary>
        public string variant { get; set; }

        /// <summary>
        /// device brand
        /// </summary>
        public string brand { get; set; }

        /// <summary>
        /// type 1 address
        /// </summary>
        public UInt32 type_id_address { get; set; }

        /// <summary>
        /// type 1 id name
        /// </summary>
        public UInt16 type_id_length { get; set; }

        /// <summary>
        /// type 1 id value
        /// </summary>
        public string type_id_value { get; set; }

        /// <summary>
        /// type 2 address
        /// </summary>
        public UInt32 type2_id_address { get; set; }

        /// <summary>
        /// type 2 length
        /// </summary>
        public UInt16 type2_id_length { get; set; }

        /// <summary>
        /// type 2 id value insert
        /// </summary>
        public string type2_id_value { get; set; }

        /// <summary>
        /// bootloader insert
        /// </summary>
        public UInt32 bootloader_address { get; set; }

        /// <summary>
        /// bootloader length
        /// </summary>
        public UInt16 bootloader_length { get; set; }

        /// <summary>
        /// bootloader value insert
        /// </summary>
        public string bootloader_value { get; set; }

        /// <summary>
        /// client bootloader inser
        /// </summary>
        public UInt32 client_bootloader_address { get; set; }

        /// <summary>
        /// client bootloader length
        /// </summary>
        public UInt16 client_bootloader_length { get; set; }

        /// <summary>
        /// client bootloader value
        /// </summary>
        public string client_bootloader_value { get; set; }

        /// <summary>
        /// default baud rate
        /// </summary>
        public UInt32 default_baud_rate { get; set; }

        /// <summary>
        /// default bit length
        /// </summary>
        public UInt16 default_data_bits { get; set; }

        /// <summary>
        /// default stop bits
        /// </summary>
        public UInt16 default_stop_bits { get; set; }

        /// <summary>
        /// default parity bits
        /// </summary>
        public string default_parity { get; set; }

        /// <summary>
        /// flag controls if vent valve close option
        /// is enabled.
        /// </summary>
        public bool vent_valve_close_option_enabled { get; set; }
    }
}
