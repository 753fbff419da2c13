/*
 * Maps each ScaleType to the full-scale value used to turn raw register words into real units. The
 * map is built either from a block of drive registers or from a copy of a given dictionary.
 * FullScaleValuesReader creates one from each matching read reply, and the scaling helpers and
 * FullScaleValuesConverter multiply by values looked up here. A type or name with no entry falls
 * back to the UnScaled entry, which the register constructor sets to double.MaxValue.
 */
using System.Collections.Generic;

using CalriZa;


namespace SolmeTor
{
    public class FullScaleValues : IFullScaleValues
    {
        /// <summary>
        /// Value(string) compares against these IDs exactly and case-sensitively; any other string
        /// gets the UnScaled entry.
        /// </summary>
        public const string PERCENT_SCALE_TYPE_ID           = "Percent";
        public const string FREQUENCY_SCALE_TYPE_ID         = "Ffsv";
        public const string VOLTAGE_SCALE_TYPE_ID           = "Vfsv";
        public const string CURRENT_SCALE_TYPE_ID           = "Ifsv";
        public const string TEMPERATURE_SCALE_TYPE_ID       = "Tfsv";
        public const string ANALOGUE_SCALE_TYPE_ID          = "Afsv";
        public const string POWER_SCALE_TYPE_ID             = "Pfsv";
        public const string ANGLE_SCALE_TYPE_ID             = "Angle";

        /// <summary>
        /// Keyed by ScaleType; both constructors fill it, and Values hands out this same instance.
        /// </summary>
        private readonly Dictionary<ScaleType, double> _fsv = new Dictionary<ScaleType, double>();

        /// <summary>
        /// fsvGroupData must begin at fsvGroupAddress and reach address 68. Each entry is found by
        /// subtracting the start address: with a start of 64, VoltageFsv (65) is index 1. A start
        /// above 64, or a list that is too short, makes the indexing throw.
        /// </summary>
        public FullScaleValues(IList<ushort> fsvGroupData, ushort fsvGroupAddress)
        {
            _fsv.Clear();

            // contants used to index the fsv constants
            // fsv[0] is used represent invlaid
            _fsv.Add(ScaleType.UnScaled, double.MaxValue);
            // Percent and Angle are fixed at 100 and 180; only the five register-backed types
            // depend on the drive.
            _fsv.Add(ScaleType.Percent, 100.0);
            _fsv.Add(ScaleType.Frequency, fsvGroupData[DriveRegs.FrequencyFsv - fsvGroupAddress]);
            _fsv.Add(ScaleType.Voltage, fsvGroupData[DriveRegs.VoltageFsv - fsvGroupAddress]);
            _fsv.Add(ScaleType.Current, fsvGroupData[DriveRegs.CurrentFsv - fsvGroupAddress]);
            _fsv.Add(ScaleType.Temperature, fsvGroupData[DriveRegs.TemperatureFsv - fsvGroupAddress]);
            _fsv.Add(ScaleType.Analogue, fsvGroupData[DriveRegs.AnalogueFsv - fsvGroupAddress]);
            // Power is the voltage word times the current word; for example, 100 and 50 give 5000,
            // the same figure FullScaleValuesConverter falls back to.
            _fsv.Add(ScaleType.Power, fsvGroupData[DriveRegs.VoltageFsv - fsvGroupAddress] * fsvGroupData[DriveRegs.CurrentFsv - fsvGroupAddress]);  // power in w
            _fsv.Add(ScaleType.Angle, 180.0);
        }

        /// <summary>
        /// Only the given entries are copied, with no defaults added. If UnScaled is absent, any
        /// lookup that falls back to it throws KeyNotFoundException.
        /// </summary>
        public FullScaleValues(IDictionary<ScaleType, double> fullScaleValues)
        {
            _fsv = new Dictionary<ScaleType, double>(fullScaleValues);
        }

        public double Value(ScaleType type)
        {
            if (!_fsv.ContainsKey(type))
            {
                return _fsv[ScaleType.UnScaled];
            }

            return _fsv[type];
        }

        /// <summary>
        /// Turns a string ID into its ScaleType and returns that entry; for example, "Vfsv" returns
        /// the Voltage value. The ID must name a type the dictionary holds, or the lookup throws.
        /// </summary>
        public double Value(string scaleType)
        {
            double retVal = 0.0;

            if (scaleType == PERCENT_SCALE_TYPE_ID)
            {
                retVal = _fsv[ScaleType.Percent];
            }
            else if (scaleType == FREQUENCY_SCALE_TYPE_ID)
            {
                retVal = _fsv[ScaleType.Frequency];
            }
            else if (scaleType == VOLTAGE_SCALE_TYPE_ID)
            {
                retVal = _fsv[ScaleType.Voltage];
            }
            else if (scaleType == CURRENT_SCALE_TYPE_ID)
            {
                retVal = _fsv[ScaleType.Current];
            }
            else if (scaleType == TEMPERATURE_SCALE_TYPE_ID)
            {
                retVal = _fsv[ScaleType.Temperature];
            }
            else if (scaleType == ANALOGUE_SCALE_TYPE_ID)
            {
                retVal = _fsv[ScaleType.Analogue];
            }
            else if (scaleType == POWER_SCALE_TYPE_ID)
            {
                retVal = _fsv[ScaleType.Power];
            }
            else if (scaleType == ANGLE_SCALE_TYPE_ID)
            {
                retVal = _fsv[ScaleType.Angle];
            }
            else
            {
                retVal = _fsv[ScaleType.UnScaled];
            }

            return retVal;
        }


        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made through it change later Value
        /// results.
        /// </summary>
        public IDictionary<ScaleType, double> Values
        {
            get
            {
                return _fsv;
            }
        }
    }
}
