namespace DeviceDataModel.Profile
{
    public class DeviceParameterProfile
    {
        public string Identifier { get; set; }
       
        public int Register { get; set; }

        public int Length { get; set; }

        /// <summary>
        /// DecodeFormatter is typed object, so callers must cast it to whatever type they expect.
        /// </summary>
        public object DecodeFormatter { get; set; }

        /// <summary>
        /// Defines the internal units/values that a register is represented in. This is different to the display Units
        /// for example pump registers represented as 100 x the actual value due to them being integers. This is critical
        /// to the conversion between the uint 16 serial register and conversion to a user understandable value per the 
        /// display Units
        /// </summary>
        public string ScaleType { get; set; }

        public string Units { get; set; }

        public string DisplayName { get; set; } 

        public string UserAccess { get; set; }
    }
}
