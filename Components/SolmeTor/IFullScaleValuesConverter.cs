/*
 * Converts between watts and raw register data in both directions.
 */
namespace SolmeTor
{
    public interface IFullScaleValuesConverter
    {
        ushort WattsToRawRegisterData(float watts);
        int RawRegisterDataToWatts(int rawData);

    }

}
