/*
 * Converts power between watts and 16-bit register words in which 32768 stands for the power
 * full-scale value. It reads that value from the reader's current FullScaleValues on every call,
 * and uses 5000 W while none has been received.
 */
using CalriZa;
using System;


namespace SolmeTor
{
    public class FullScaleValuesConverter : IFullScaleValuesConverter
    {
        private IFullScaleValuesReader _fullScaleValuesReader;

        public FullScaleValuesConverter(IFullScaleValuesReader fullScaleValues)
        {
            _fullScaleValuesReader = fullScaleValues;

        }

        /// <summary>
        /// For example, 2500 W with the default full scale gives 16384. Negative results are
        /// stored as two's complement; results above 65535 or below -32768 throw OverflowException.
        /// </summary>
        public ushort WattsToRawRegisterData(float watts)
        {
            // Used when the reader holds no FullScaleValues yet, for example before the first
            // reply from a device.
            float fsvValue = 5000f;
            if (FullScaleValues != null)
            {
                fsvValue = (float)FullScaleValues.Value(ScaleType.Power);
            }

            return RealToQ15(watts, fsvValue);
        }

        /// <summary>
        /// For example, raw 49152 with a full scale of 5000 gives -(16384 × 5000 / 32768) = -2500.
        /// Convert.ToInt32 rounds halves to the nearest even whole number.
        /// </summary>
        public int RawRegisterDataToWatts(int rawData)
        {
            float fsvValue = 5000f;
            if (FullScaleValues != null)
            {
                fsvValue = (float)FullScaleValues.Value(ScaleType.Power);
            }

            return Convert.ToInt32(Q15ToReal(rawData, fsvValue));
        }

        /// <summary>
        /// Goes through the reader each time, so a FullScaleValues received after construction
        /// takes effect at once.
        /// </summary>
        private IFullScaleValues FullScaleValues => _fullScaleValuesReader.FullScaleValues;

        /// <summary>
        /// Words from 32768 upward are two's-complement negatives: 65536 minus the word gives the
        /// magnitude.
        /// </summary>
        private float Q15ToReal(int value, float fsv)
        {
            float scaledValue;
            if (value < 32768)
                scaledValue = value * fsv / 32768;
            else
                scaledValue = -((65536 - value) * fsv / 32768);
            return scaledValue;
        }

        private ushort RealToQ15(float value, float fsv)
        {
            float scaled = (value * 32768) / fsv;
            if (scaled < 0)
                return unchecked((ushort)Convert.ToInt16(scaled));
            return Convert.ToUInt16(scaled);
        }
    }
}
