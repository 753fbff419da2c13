/*
 * Checks access control in two ways. Logging in at the Customer level raises AccessLevelChanged
 * and turns on a feature operation read through FeatureAccessLevelReader for the current level's
 * name. The register file access codes are parsed into read and write rights for each level.
 */
using System.Linq;
using Access;
using ConfigurationSettings;
using InterfaceAdapters.UserAccess;
using SystemLogger;
using Xunit;

namespace Tests.Program
{
    public class AccessTests
    {
        /// <summary>
        /// Single throws if the feature lists no DataSyncEnable operation or lists it more than
        /// once. So the helper also checks that the definition holds exactly one.
        /// </summary>
        private static bool DataSyncEnabled(FeatureAccessLevelReader features, AccessControl access) =>
            features.GetFeatureAccessLevel("DataSyncFeature", access.Current.Name).Single(operation => operation.Title == "DataSyncEnable").Value;

        [Fact]
        public void LoggingInToALevel_TheFeaturesFollowIt()
        {
            var access = new AccessControl();
            access.Init(AccessLevels.GetAccessLevels());
            var features = new FeatureAccessLevelReader(new SystemLogWrapper());
            // This stays null until the event fires. If RequestAccess raised no event, reading its
            // Name would throw.
            AccessLevel changedTo = null;
            access.AccessLevelChanged += (sender, e) => changedTo = e.NewLevel;
            // Data sync is off at the starting level, before any login.
            Assert.False(DataSyncEnabled(features, access));

            Assert.True(access.RequestAccess(AccessLevels.Customer, ""));

            Assert.Equal("Customer", changedTo.Name);
            Assert.True(DataSyncEnabled(features, access));
        }

        [Fact]
        public void TheRegisterFilesAccessCode_GivesReadAndWriteRightsPerLevel()
        {
            var levels = AccessLevels.GetAccessLevels().Select(definition => definition.Level).ToArray();
            var readOnly = UserAccessSpecifier.ParseAccess("RRR");
            // Read from the right: Readonly and Customer share the first slot, then Service, then Developer.
            var mixed = UserAccessSpecifier.ParseAccess("-RW-");

            // The code "RRR" grants reading, and never writing, at every level.
            Assert.All(levels, level => Assert.True(readOnly.CanRead(level) && !readOnly.CanWrite(level)));
            // The levels are in GetAccessLevels order. In "-RW-" the slots are independent: a W
            // alone grants writing without reading, and the R grants reading only to its own
            // level.
            Assert.Equal(new[] { false, false, true, false }, levels.Select(mixed.CanRead));
            Assert.Equal(new[] { true, true, false, false }, levels.Select(mixed.CanWrite));
        }
    }
}
