/*
 * Gathers device reference profiles into one list, either empty or seeded through the same append
 * method used later, and exposes that list directly.
 */
using System.Collections.Generic;

namespace DeviceDataModel.Profile
{
    /// <summary>
    /// Contains a collection of device reference profiles
    /// </summary>
    public class DeviceReferenceDataProfileGroup
    {
        /// <summary>
        /// Returns the live list itself, so callers that add or remove through it change this
        /// group.
        /// </summary>
        public IList<DeviceReferenceDataProfile> DeviceTypes
        {
            get { return _deviceTypes; }
            private set { _deviceTypes = value; }
        }

        public DeviceReferenceDataProfileGroup()
        {
            _deviceTypes = new List<DeviceReferenceDataProfile>();
        }

        public DeviceReferenceDataProfileGroup(IEnumerable<DeviceReferenceDataProfile> dataEntries)
        {
            _deviceTypes = new List<DeviceReferenceDataProfile>();
            AddDataEntries(dataEntries);
        }

        public void AddDataEntries(IEnumerable<DeviceReferenceDataProfile> dataEntries)
        {
            // A null sequence is ignored rather than throwing; duplicates and null entries are
            // appended as given.
            if (dataEntries != null)
            {
                foreach (DeviceReferenceDataProfile deviceReferenceDataProfile in dataEntries)
                {
                    _deviceTypes.Add(deviceReferenceDataProfile);
                }
            }
        }

        private IList<DeviceReferenceDataProfile> _deviceTypes;
    }
}
