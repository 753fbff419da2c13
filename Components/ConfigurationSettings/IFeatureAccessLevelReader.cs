using System.Collections.Generic;

namespace ConfigurationSettings
{
    /// <summary>
    /// Interface for  FeatureAccessLevel
    /// </summary>
    public interface IFeatureAccessLevelReader
    {
        /// <summary>
        /// Method to get operators access level
        /// </summary>
        /// <param name="featureName">name of the feature to determine the access ley</param>
        /// <param name="currentUser">current user the get the access level</param>
        /// <returns>List of Operations with user access</returns>
        List<Operations> GetFeatureAccessLevel(string featureName, string currentUser);

        /// <summary>
        /// Method to get operators access level
        /// </summary>
        /// <param name="featureName">name of the feature to determine the access ley</param>
        /// <param name="currentUser">current user the get the access level</param>
        /// <param name="deviceFamily">device family</param>
        /// <param name="deviceVariant">device variant</param>
        /// <returns>List of Operations with user access</returns>
        List<Operations> GetFeatureAccessLevelForPumps(string featureName, string currentUser, string deviceFamily, string deviceVariant);

        /// <summary>
        /// Gets and sets feature Access level data
        /// </summary>
        FeatureUserAccessLevel UpdateFeatureAccess { get; set; }
    }
}
