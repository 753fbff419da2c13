/*
 * Loads a feature-access JSON resource at construction and answers which operations a user type
 * may perform for a feature. The constructor builds its own ExternalConfigFileReader and
 * deserializes the resource into FeatureUserAccessLevel. Both lookups take the first feature entry
 * that matches, then its first RestrictedOperations entry whose UserType matches, and return that
 * entry's Operations. The pump lookup also requires that the feature list a Pump with the given
 * family and variant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using ConfigurationSettings.Resources;
using SystemLogger;

namespace ConfigurationSettings
{
    public class FeatureAccessLevelReader : IFeatureAccessLevelReader
    {
        public IExternalConfigFileReader _configFileReader;
        private ISystemLogWrapper _logger;

        /// <summary>
        /// Stays null when the resource is empty, and then both lookups below find nothing.
        /// </summary>
        public FeatureUserAccessLevel UpdateFeatureAccess { get; set; }

        #region constructors

        public FeatureAccessLevelReader(ISystemLogWrapper logger)
        {
            _logger = logger;
            _configFileReader = new ExternalConfigFileReader();
            LoadJson();
        }

        #endregion constructors

        /// <summary>
        /// Method populates registers from JSON file to data structure
        /// </summary>
        private void LoadJson()
        {
            // There is no try/catch here, so a missing resource or malformed JSON throws out of
            // the constructor.
            string rawConfigData = _configFileReader.LoadRawConfigData(ResourceStrings.FeatureUserAccessJson);
            // verify data was pulled successfuly
            if (!String.IsNullOrEmpty(rawConfigData))
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                UpdateFeatureAccess = serializer.Deserialize<FeatureUserAccessLevel>(rawConfigData);
            }
        }

        /// <summary>
        /// Returns the operations of the given feature for the given user type.
        /// </summary>
        /// <param name="featureName"></param>
        /// <param name="currentUser"></param>
        /// <returns></returns>
        public List<Operations> GetFeatureAccessLevel(string featureName, string currentUser)
        {
            // Returns an empty list when the feature or user type is not found. Matching is exact
            // and case-sensitive.
            return UpdateFeatureAccess?.FeatureUserAccessDetails?
                .Where(featureInfo => featureInfo.Feature.Equals(featureName))
                .FirstOrDefault()?
                .RestrictedOperations?
                .Where(x => x.UserType.Equals(currentUser))
                .FirstOrDefault()?
                .Operations ?? new List<Operations>();
        }

        /// <summary>
        /// Every step here is accessed without null checks inside the try. If no feature, pump pair
        /// or user type matches, FirstOrDefault yields null and the next access throws. The
        /// exception is logged and null is returned, not an empty list. Family and variant must
        /// match on the same Pump entry, compared with == (ordinal, case-sensitive).
        /// </summary>
        public List<Operations> GetFeatureAccessLevelForPumps(string featureName, string currentUser, string deviceFamily, string deviceVariant)
        {
            List<Operations> operations = null;
            try
            {
                operations = UpdateFeatureAccess.FeatureUserAccessDetails
                .Where(x => x.Feature == featureName)
                .Where(featureDetails => featureDetails.Pumps.Any(x => x.family == deviceFamily && x.variant == deviceVariant))
                .FirstOrDefault()
                .RestrictedOperations
                .Where(x => x.UserType.Equals(currentUser))
                .FirstOrDefault()
                .Operations;
            }
            catch (Exception e)
            {
                _logger.Error($"Problem finding feature access level: {e.ToString()}");
            }

           

            return operations;
        }
    }

    /// <summary>
    /// Root of the feature-access JSON; JavaScriptSerializer fills these properties from the JSON
    /// keys of the same names.
    /// </summary>
    public class FeatureUserAccessLevel
    {
        public List<FeatureUserAccessInfo> FeatureUserAccessDetails { get; set; }
    }

    public class FeatureUserAccessInfo
    {
        public string Feature { get; set; }
        public List<Pump> Pumps { get; set; }
        public List<RestrictedOperations> RestrictedOperations { get; set; }
    }


    /// <summary>
    /// Family/variant pair a feature applies to, used only by GetFeatureAccessLevelForPumps.
    /// </summary>
    public class Pump
    {
        public string family { get; set; }
        public string variant { get; set; }
    }

    public class RestrictedOperations
    {
        public string UserType { get; set; }
        public List<Operations> Operations { get; set; }
    }

    public class Operations
    {
        public String Title { get; set; }
        public Boolean Value { get; set; }
    }
}
