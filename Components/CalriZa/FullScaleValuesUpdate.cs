/*
 * Callback signature that hands subscribers four full-scale values together in one call.
 */
namespace CalriZa
{
    public delegate void FullScaleValuesUpdate(double voltage, double current, double temperature, double frequency);
}
