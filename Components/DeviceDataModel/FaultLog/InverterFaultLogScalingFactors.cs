/*
 * Holds the five integer Fsv values that the parser passes unchanged to each DecodedFaultLog. The
 * parameterless constructor leaves all five at 0. The five-argument constructor chains to it and
 * then sets each one, and every property stays settable afterwards.
 */
namespace DeviceDataModel.FaultLog
{
    public sealed class InverterFaultLogScalingFactors
    {
        public InverterFaultLogScalingFactors(int frequencyFsv, int voltageFsv, int currentFsv, int temperatureFsv, int analogueFsv)
            : this()
        {
            this.FrequencyFsv = frequencyFsv;
            this.VoltageFsv = voltageFsv;
            this.CurrentFsv = currentFsv;
            this.TemperatureFsv = temperatureFsv;
            this.AnalogueFsv = analogueFsv;
        }

        public InverterFaultLogScalingFactors()
        {
        }

        public int FrequencyFsv { get; set; }

        public int VoltageFsv { get; set; }

        public int CurrentFsv { get; set; }

        public int TemperatureFsv { get; set; }

        public int AnalogueFsv { get; set; }
    }
}
