using DeviceDataModel;
using DeviceDataModel.Profile;
using System.Collections.Generic;
using System.Linq;

namespace SolmeTor.Pump
{
    /// <summary>
    /// Class that will be used to store "monitored values" defined in operation screen profile.
    ///  This collection will be pushed to widget(s) for display purposes.
    ///  Uses dictionary with following structure:
    ///  {seq1.ID:{parameterIdentifier:value}} 
    ///  ie: {"seq2:3451778":{"acceleration_current": 20}} 
    /// </summary>
    public class OperationSequenceValues
    {
        //Use object to allow for later expansion to datatypes other than numeric (?)
        public Dictionary<string, Dictionary<string, object>> ParameterValues { get; set; }
        /// <summary>
        /// Writes into the inner dictionary for the sequence, so the sequence must first be set up
        /// by InitialiseDictionary; an existing parameter value is overwritten, not duplicated.
        /// </summary>
        public void AddValueToDictionary(DeviceParameterProfile parameter, Sequence relevantSequence, double value)
        {
            try
            {
                // Throws KeyNotFoundException when the sequence ID has no entry, and that
                // exception is not caught here.
                ParameterValues[relevantSequence.Id][parameter.Identifier] = value;
            }
            catch (System.ArgumentNullException)
            {
                ParameterValues[relevantSequence.Id][parameter.Identifier] = value;
            }

        }

        /// <summary>
        /// Replaces any earlier values, so every sequence starts empty after a device change.
        /// </summary>
        public void InitialiseDictionary(List<Sequence> sequences, DeviceData activeDevice)
        {
            ParameterValues = new Dictionary<string, Dictionary<string, object>>();

            //// Sequences that are associated with the device
            var ids = new List<Sequence>();

            // With no active device the dictionary stays empty, and any later AddValueToDictionary
            // call for a sequence will fail.
            if (activeDevice != null)
            {
                // A sequence is kept only if one of its pumps matches both the family and the
                // variant of the active device.
                foreach (Sequence seq in sequences.Where(seq =>
                    seq.Pumps.Any(x => x.Family == activeDevice.DeviceFamily && x.Variant == activeDevice.DeviceVariant)))
                {
                    //New up the dictionary for each sequence ID
                    ParameterValues[seq.Id] = new Dictionary<string, object>();
                }
            }
        }
    }
}
