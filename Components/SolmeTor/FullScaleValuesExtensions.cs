/*
 * Extension helpers that divide a value by a full-scale value (Percent) and turn a raw register
 * word into real units as a signed fraction of 32768 (Scale).
 */
using CalriZa;


namespace SolmeTor
{
    public static class FullScaleValuesExtensions
    {
        public static double Percent(this double v, FullScaleValues fsv, ScaleType type)
        {
            return v / fsv.Value(type);
        }

        /// <summary>
        /// For example, 16384 with a full scale of 100 gives 50, and 49152 gives -50; any value
        /// below 32768, negatives included, takes the first branch.
        /// </summary>
        public static double Scale(this int value, double fullScaleValue)
        {
            double scaledValue;

            if (value < 32768)
                scaledValue = 1.0 * value / 32768.00 * fullScaleValue;
            else
                scaledValue = -((65536 - value) * 1.0 / 32768.00) * fullScaleValue;

            return scaledValue;
        }
    }
}
