/*
 * Decides when the log and status sequences hold a full set of collected values, and builds a
 * status string from the status registers. Values are kept per sequence id, then per register or
 * parameter id. GetSystemStatus checks that the status sequence is full. If it is, it resets the
 * status entry in the log sequence, and DeriveSystemStatus appends each status register to it as
 * hex and empties the status sequence. If not, it removes that entry.
 * GetSequencesRelatingToParameter returns null until RelevantDevices is set.
 */
using System.Collections.Generic;
using System.Linq;
using DeviceDataModel;
using SolmeTor.Resources;
using SolmeTor;
using DeviceDataModel.Profile;
using ConfigurationSettingsInterfaces;
using CalriZa;

namespace SolmeTor.Pump
{
    public class ParameterHandler
    {
        private readonly object _lockObject = new object();

        /// <summary>
        /// Returns true only if each requested parameter has a value in the log sequence. status01
        /// also counts as present once the derived status entry exists. An empty list gives true. A
        /// log sequence missing from the dictionary throws KeyNotFoundException.
        /// </summary>
        public bool LogCollectionComplete(IList<string> requestedLogParameters,
            IDictionary<string, Dictionary<string, object>> sequenceParamValues,
            IAppSettingsConfig settingsConfig)
        {
            lock (_lockObject)
            {
                var waitingForStatus = true;
                foreach (var param in requestedLogParameters)
                {
                    if (param != ResourceStrings.status01 || !sequenceParamValues[ResourceStrings.LogParamsSequenceConfigId].ContainsKey(ResourceStrings.SystemStatusReferenceId))
                    {
                        if (!sequenceParamValues[ResourceStrings.LogParamsSequenceConfigId].ContainsKey(param))
                        {
                            waitingForStatus = false;
                            break;
                        }
                    }
                }

                return waitingForStatus;
            }
        }

        /// <summary>
        /// True when the status sequence holds as many values as the configured status sequence has
        /// operations. First throws if no sequence has the status config id.
        /// </summary>
        public bool StatusLogCollectionComplete(IAppSettingsConfig settingsConfig,
            Dictionary<string, Dictionary<string, object>> sequenceParamValues)
        {
            lock (this)
                return settingsConfig.OperationSequences.Sequences
                    .First(x => x.Id == ResourceStrings.SystemStatusConfigId).Operations.Count ==
                       sequenceParamValues[ResourceStrings.SystemStatusConfigId].Count;
        }

        public bool AlarmValuePresent(OperationSequenceValues sequences)
        {
            return sequences.ParameterValues[ResourceStrings.AlarmSequenceName]
                .ContainsKey(ResourceStrings.AlarmParameterName);
        }

        public bool StatusValuePresent(OperationSequenceValues sequences)
        {
            return sequences.ParameterValues[ResourceStrings.StatusSequenceId]
                .ContainsKey(ResourceStrings.SystemStatusReferenceId);
        }

        public void GetSystemStatus(ref OperationSequenceValues sequences, IAppSettingsConfig settingsConfig)
        {
            // The reset to an empty string makes DeriveSystemStatus build a fresh string instead
            // of appending to an older one.
            if (StatusLogCollectionComplete(settingsConfig, sequences.ParameterValues))
            {
                sequences.ParameterValues[ResourceStrings.LogParamsSequenceConfigId]
                    [ResourceStrings.SystemStatusReferenceId] = "";
                DeriveSystemStatus(ref sequences, settingsConfig);
            }
            else
                sequences.ParameterValues[ResourceStrings.LogParamsSequenceConfigId]
                    .Remove(ResourceStrings.SystemStatusReferenceId);
        }

        /// <summary>
        ///     Method Derives a pumps status from its status registers
        /// </summary>
        /// <param name="sequences"></param>
        /// <param name="SettingsConfig"></param>
        public void DeriveSystemStatus(ref OperationSequenceValues sequences,
            IAppSettingsConfig SettingsConfig)
        {
            // Registers are appended in configured operation order. For example, values 10 and 255
            // give "000A 00FF " with a trailing space.
            foreach (var operation in SettingsConfig.OperationSequences.Sequences
                .First(x => x.Id == ResourceStrings.SystemStatusConfigId).Operations)
            {
                try
                {
                    // The stored object is parsed through its text form, so it must read as an
                    // integer from 0 to 65535. Otherwise ushort.Parse throws, and only
                    // KeyNotFoundException is caught here.
                    var statusValue = ushort.Parse(sequences.ParameterValues[ResourceStrings.SystemStatusConfigId][operation.Register].ToString());

                    sequences.ParameterValues[ResourceStrings.LogParamsSequenceConfigId][ResourceStrings.SystemStatusReferenceId] =
                        sequences.ParameterValues[ResourceStrings.LogParamsSequenceConfigId][ResourceStrings.SystemStatusReferenceId]
                            ?.ToString() + string.Format("{0:X4} ", statusValue);
                }
                catch (KeyNotFoundException)
                {
                    // If a register has no value, the value stored under the status reference id
                    // in the status sequence is used instead. If that is also absent, the
                    // exception escapes.
                    var valueFromLowCommand = ushort.Parse(sequences.ParameterValues[ResourceStrings.SystemStatusConfigId][ResourceStrings.SystemStatusReferenceId].ToString());

                    sequences.ParameterValues[ResourceStrings.LogParamsSequenceConfigId][ResourceStrings.SystemStatusReferenceId] =
                        sequences.ParameterValues[ResourceStrings.LogParamsSequenceConfigId][ResourceStrings.SystemStatusReferenceId]
                            ?.ToString() + string.Format("{0:X4} ", valueFromLowCommand);
                }
            }

            // Emptying the status sequence makes StatusLogCollectionComplete false until every
            // status register arrives again.
            sequences.ParameterValues[ResourceStrings.SystemStatusConfigId].Clear();
        }

        /// <summary>
        /// Throws InvalidOperationException when no configured parameter has this register address.
        /// </summary>
        public DeviceParameterProfile GetParameterProfileByRegister(IAppSettingsConfig settingsConfig, ushort regAddress)
        {
            return
                settingsConfig.DeviceParameterConfig.DeviceParameters.First(x => x.Register == regAddress);
        }

        public IEnumerable<Sequence> GetSequencesRelatingToParameter(IAppSettingsConfig settingsConfig,
            DeviceParameterProfile parameter)
        {
            IEnumerable<Sequence> sequences = null;
            // Sequences match when one of their operations names the parameter's Identifier and
            // one of their pumps shares a family with a relevant device. Variant is not compared.
            if (RelevantDevices != null)
                sequences = settingsConfig.OperationSequences.Sequences.Where(x =>
                    x.Operations.Any(y => y.Register == parameter.Identifier) && x.Pumps.Any(p => RelevantDevices.Any(f => f.Family == p.Family)));
            
            return sequences;
        }

        public ICollection<DeviceDataModel.Pump> RelevantDevices { get; set; }
    }
}
