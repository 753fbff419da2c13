/*
 * Keeps an ordered list of profiles of any type, filled at construction or by appending and read
 * back by position or enumeration.
 */
using System.Collections.Generic;

namespace DeviceDataModel.Profile
{
    public class DeviceProfileGroup<T>
    {
        public DeviceProfileGroup()
        {
            _deviceProfiles = new List<T>();
        }

        public DeviceProfileGroup(IEnumerable<T> profileData)
        {
            // Copies the sequence, so later changes to the caller's collection don't appear here;
            // a null sequence throws.
            _deviceProfiles = new List<T>(profileData);
        }

        public void AddDeviceProfile(T profile)
        {
            _deviceProfiles.Add(profile);
        }

        public T GetDeviceProfile(int index)
        {
            return _deviceProfiles[index];
        }

        public int Count
        {
            get { return _deviceProfiles.Count; }
        }

        public IEnumerable<T> DeviceProfiles
        {
            get { return _deviceProfiles; }
            private set { _deviceProfiles = new List<T>(value); }
        }

        private IList<T> _deviceProfiles;
    }
}
