/*
 * Maps each scale type to a full-scale value. One constructor builds the values from a block of
 * raw register data read from a base address. The other copies a ready-made dictionary. Value
 * looks up a type and falls back to None for a type that has no entry.
 */
using System;
using System.Collections.Generic;

namespace DeviceDataModel
{
    public class FullScaleValues
    {
        /// <summary>
        /// The aliases share numbers with the first names (Speed is Percent, Power is P_Fsv), so
        /// both names use the same dictionary entry.
        /// </summary>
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

        private readonly Dictionary<ScaleType, double> _fsv = new Dictionary<ScaleType, double>();

        public FullScaleValues(IList<ushort> fsvGroupData, ushort baseFsvAddress)
        {
            _fsv.Clear();
            _fsv.Add(ScaleType.None, Double.MaxValue);
            _fsv.Add(ScaleType.Percent, 100.0);
            // Each index is the register minus the base. With base 0x0040, frequency is index 0
            // and analogue index 4, so the list needs at least five entries or indexing throws.
            _fsv.Add(ScaleType.F_Fsv, fsvGroupData[(DriveRegs.FrequencyFsv - baseFsvAddress)]);
            _fsv.Add(ScaleType.V_Fsv, fsvGroupData[(DriveRegs.VoltageFsv - baseFsvAddress)]);
            _fsv.Add(ScaleType.I_Fsv, fsvGroupData[(DriveRegs.CurrentFsv - baseFsvAddress)]);
            _fsv.Add(ScaleType.T_Fsv, fsvGroupData[(DriveRegs.TemperatureFsv - baseFsvAddress)]);
            _fsv.Add(ScaleType.A_Fsv, fsvGroupData[(DriveRegs.AnalogueFsv - baseFsvAddress)]);
            // Power full scale is voltage times current, multiplied in int: for example 400 and 20
            // give 8000.
            _fsv.Add(ScaleType.P_Fsv, fsvGroupData[(DriveRegs.VoltageFsv - baseFsvAddress)] * fsvGroupData[(DriveRegs.CurrentFsv - baseFsvAddress)]);
            _fsv.Add(ScaleType.Angle_Fsv, 180.0);
        }

        public FullScaleValues(IDictionary<ScaleType,double> values)
        {
            _fsv = new Dictionary<ScaleType, double>(values);
        }

        /// <summary>
        /// With the copying constructor, a dictionary that lacks None makes an unknown type throw
        /// KeyNotFoundException.
        /// </summary>
        public double Value (ScaleType type)
        {
            if (!_fsv.ContainsKey(type))
                return _fsv[ScaleType.None];
            return _fsv[type];
        }

        /// <summary>
        /// Returns the live dictionary, so changes a caller makes alter later Value results.
        /// </summary>
        public IDictionary <ScaleType,double> Values { get { return _fsv; } }
    }
}
