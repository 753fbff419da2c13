/*
 * Holds one fault log record as public fields and prints them by reflection; most fields are
 * 16-bit words, and the three seconds counters are 32-bit values.
 */
namespace DeviceDataModel.FaultLog
{
    using System.Text;

    public class FaultLogEntry
    {
        public ushort Index;
        public ushort ControllerTemp;
        public ushort Count;
        public ushort Diagnostic;
        public uint ElapsedSeconds;
        public ushort Fault;
        public ushort Flux;
        public ushort LatchedFault;
        public ushort LinkCurrent;
        public ushort LinkPower;
        public ushort LinkVoltage;
        public ushort MotorTemp;
        public ushort Number;
        public ushort PhaseACurrent;
        public ushort PhaseBCurrent;
        public uint PoweredSeconds;
        public ushort Reserved01;
        public ushort Reserved02;
        public ushort RotorAngle;
        public ushort RotorSpeed;
        public uint RunSeconds;
        public ushort SampledRotorSpeed;
        public ushort SinkTemp;
        public ushort SpeedReference;
        public ushort StartStopCount;
        public ushort SystemStatus01;
        public ushort SystemStatus02;
        public ushort FaultTotalCount;
        public ushort VccSupply;
        public ushort Warning;

        /// <summary>
        /// Lists every public field as "Name:value" on its own line, so a field added to the class
        /// appears here without further changes; reflection does not promise declaration order, and
        /// boxed value-type fields never give null to ToString.
        /// </summary>
        public override string ToString()
        {
            var output = new StringBuilder();
            var props = this.GetType().GetFields();
            foreach (var prop in props)
            {
                output.Append(prop.Name + ":");
                output.AppendLine(prop.GetValue(this).ToString());
            }
            return output.ToString();
        }
    }
}
