/*
 * Checks that SerializeCommsData rewrites only the "User" entry of CommsSettings.json. It compares
 * the file read through fresh CommsSettingsDataConfigModel instances before and after the write,
 * field by field, and restores the original text in a finally block.
 */
using System.IO;
using System.Linq;
using ConfigurationSettings;
using DeviceDataModel;
using SystemLogger;
using Xunit;

namespace Tests.Connection
{
    public class CommsSettingsTests
    {
        [Fact]
        public void TheUserEntryIsRewritten_TheOthersStayAsTheyWere()
        {
            const string file = "CommsSettings.json";
            // Kept so the finally block can restore the file even when an assertion fails.
            var shipped = File.ReadAllText(file);
            try
            {
                var logger = new SystemLogWrapper();
                var before = new CommsSettingsDataConfigModel(new ExternalConfigFileReader(), logger).CommsSettingsDataInfo.CommsSettings;
                Assert.Contains(before, setting => setting.SettingType == "User");

                // A separate model instance writes, and another reads afterwards, so values come
                // from the file rather than from an object's state.
                new CommsSettingsDataConfigModel(new ExternalConfigFileReader(), logger)
                    .SerializeCommsData(new CommsData { DeviceID = 3, BaudRate = 9600, MinDeviceID = 2, MaxDeviceID = 4 });

                var after = new CommsSettingsDataConfigModel(new ExternalConfigFileReader(), logger).CommsSettingsDataInfo.CommsSettings;
                var user = after.Single(setting => setting.SettingType == "User").SettingsData;
                Assert.Equal(((ushort)3, 9600u, (ushort)2, (ushort)4), (user.DeviceID, user.BaudRate, user.MinDeviceID, user.MaxDeviceID));
                // Every non-User entry must keep its four values exactly as before.
                foreach (var other in before.Where(setting => setting.SettingType != "User"))
                {
                    var kept = after.Single(setting => setting.SettingType == other.SettingType).SettingsData;
                    Assert.Equal((other.SettingsData.DeviceID, other.SettingsData.BaudRate, other.SettingsData.MinDeviceID, other.SettingsData.MaxDeviceID),
                        (kept.DeviceID, kept.BaudRate, kept.MinDeviceID, kept.MaxDeviceID));
                }
            }
            finally
            {
                File.WriteAllText(file, shipped);
            }
        }
    }
}
