/*
 * Maps each ScaleType to a full-scale value, built either from a block of drive register values or
 * from a given dictionary. Value looks up a type and falls back to the None entry when that type
 * is missing.
 */
using System.Collections.Generic;

namespace CoreComponents.DomainEntities
{
    public class FullScaleValues
    {
        private readonly Dictionary<ScaleType, double> _fsv = new Dictionary<ScaleType, double>();

        public enum ScaleType
        {
            None,
            Percent,
            F_Fsv,
            V_Fsv,
            I_Fsv,
            T_Fsv,
            A_Fsv,
            P_Fsv,
            Angle_Fsv,
            /// <summary>
            /// These second names are aliases, so Speed equals Percent and Power equals P_Fsv. A
            /// switch cannot list both names of one pair.
            /// </summary>
            Indeterminate = None,
            Speed = Percent,
            Frequency = F_Fsv,
            Voltage = V_Fsv,
            Current = I_Fsv,
            Temperature = T_Fsv,
            AnalogSignal = A_Fsv,
            Power = P_Fsv,
            Acceleration = Angle_Fsv
        }

        /// <summary>
        /// Each entry is found at register address minus block start. With a start of 64 and data
        /// {500, 400, 20, 150, 10}, F_Fsv is 500, V_Fsv is 400, I_Fsv is 20, and P_Fsv is 400 × 20
        /// = 8000. The block must start at or below 64 and reach 68, or the indexer throws.
        /// </summary>
        public FullScaleValues(IList<ushort> fsvGroupData, ushort fsvGroupAddress)
        {
            _fsv.Clear();
            _fsv.Add(ScaleType.None, double.MaxValue);
            _fsv.Add(ScaleType.Percent, 100);
            _fsv.Add(ScaleType.F_Fsv, fsvGroupData[DriveRegs.FrequencyFsv - fsvGroupAddress]);
            _fsv.Add(ScaleType.V_Fsv, fsvGroupData[DriveRegs.VoltageFsv - fsvGroupAddress]);
            _fsv.Add(ScaleType.I_Fsv, fsvGroupData[DriveRegs.CurrentFsv - fsvGroupAddress]);
            _fsv.Add(ScaleType.T_Fsv, fsvGroupData[DriveRegs.TemperatureFsv - fsvGroupAddress]);
            _fsv.Add(ScaleType.A_Fsv, fsvGroupData[DriveRegs.AnalogueFsv - fsvGroupAddress]);
            _fsv.Add(ScaleType.P_Fsv,
                fsvGroupData[DriveRegs.VoltageFsv - fsvGroupAddress] *
                fsvGroupData[DriveRegs.CurrentFsv - fsvGroupAddress]);
            _fsv.Add(ScaleType.Angle_Fsv, 180);
        }

        public FullScaleValues(IDictionary<ScaleType, double> values)
        {
            // Copies the given entries into a new dictionary. If None is absent, Value throws
            // KeyNotFoundException for any type that was not copied.
            _fsv = new Dictionary<ScaleType, double>(values);
        }

        public double Value(ScaleType type)
        {
            if (!_fsv.ContainsKey(type))
            {
                // for convenience return defined No Scale value
                return _fsv[ScaleType.None];
            }
            return _fsv[type];
        }

        /// <summary>
        /// Returns the live dictionary, so edits made through it change the results of later Value
        /// calls.
        /// </summary>
        public IDictionary<ScaleType, double> Values
        {
            get { return _fsv; }
        }
    }
}
