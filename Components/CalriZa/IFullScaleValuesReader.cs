namespace CalriZa
{
    /// <summary>
    /// Reads full-scale value registers from a pump and uses them to scale raw readings.
    /// </summary>
    public interface IFullScaleValuesReader
    {

        /// <summary>
        /// A list of Fsv values.
        /// </summary>
        IFullScaleValues FullScaleValues { get; }

        /// <summary>
        /// This method converts a raw value to the real world value.
        /// </summary>
        /// <param name="dataToScale"> The value you wish to scale.</param>
        /// <param name="scaleType"> The name of the scale to use.
        /// </param>
        /// <returns>a double is returned</returns>
        double ScaleData(int dataToScale, string scaleType);

        /// <summary>
        /// Reads the pump fsv registers from a Pump device.
        /// </summary>   
        void ReadFullScaleValues();

        /// <summary>
        /// Initilises reading of the full scale value registers
        /// from the Pump.
        /// </summary>
        /// <param name="baseFullScaleValuesRegisterAddress">The address of the first fullscale
        /// values regiter to read
        /// defaults to the value of 64 if not specified
        /// </param>
        /// <param name="registersToReadCount">The number of fullscale values 
        /// registers to read
        /// defaults to 5 if not specified
        /// </param>
        void Init(ushort baseFullScaleValuesRegisterAddress = 64, ushort registersToReadCount = 5);
    }
}
