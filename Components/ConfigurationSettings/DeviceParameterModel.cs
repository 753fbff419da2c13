/*
 * Holds one device parameter as deserialized from JSON; DeviceParameterConfig loads a list of
 * these, and ParameterClone copies them into profiles.
 */
using System;

namespace ConfigurationSettings
{
    public class DeviceParameterModel
    {
        public string identifier { get; set; }
        public int register { get; set; }
        public int length { get; set; }
        public object DecodeFormatter { get; set; }
        public String ScaleType { get; set; }
        public String Units { get; set; }
        public String UserAccess { get; set; }
    }
}
