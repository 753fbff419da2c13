/*
 * FaultLog supplies one shared IFaultLog object that is created on first request. FaultLogEntry
 * holds one fault record as public ushort and uint fields, and ToString lists them by reflection.
 */
namespace CoreComponents.DomainEntities
{
    public class FaultLog : IFaultLog
    {
        private static FaultLog instance = null;

        public void Stop()
        {            
        }

        public void Start()
        {
        }

        /// <summary>
        /// The first call creates the object and stores it in the static field. Every later call
        /// returns that same object.
        /// </summary>
        public static FaultLog Instance()
        {
            return instance ?? (instance = new FaultLog());
        }
    }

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
        /// Writes one "Name:value" line for each public field returned by GetFields. Every field is
        /// a ushort or a uint, so GetValue never returns null here. The line order is whatever
        /// GetFields returns, which is not guaranteed to be declaration order.
        /// </summary>
        public string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach (System.Reflection.FieldInfo prop in GetType().GetFields())
            {
                sb.Append(prop.Name + ":");
                sb.AppendLine(prop.GetValue(this).ToString());
            }

            return sb.ToString();
        }
    }
}
