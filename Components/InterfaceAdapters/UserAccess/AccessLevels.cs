/*
 * Defines four numbered user access levels, builds their definitions with per-level permissions,
 * and tells whether a login name matches a given level. GetAccessLevels creates the level objects
 * once per call and then grants shared permissions to each level at or above a threshold, so the
 * returned objects carry those permissions. The Check methods compare the user name against the
 * localized login names.
 */
using Access;
using System.Collections.Generic;
using System.Linq;
using Common;
using InterfaceAdapters.Resources;

namespace InterfaceAdapters.UserAccess
{
    public class AccessLevels
    {
        /// <summary>
        /// Level numbers rise with privilege, and AddPermissionFromLevel relies on this order to
        /// grant a permission to a level and every higher one.
        /// </summary>
        public static int Readonly = 0;
        public static int Customer = 1;
        public static int Service = 2;
        public static int Developer = 3;
        public static IEnumerable<AccessLevelDefinition> GetAccessLevels()
        {
            // ToList makes the definitions concrete, because enumerating the iterator again would
            // create new objects and lose the permissions added below.
            var levels = CreateAccessLevels().ToList();
            
            // Customer and above may write parameters and may also
            // clear the error memory.
            AddPermissionFromLevel(levels, Customer, Permissions.WriteParameters);
            AddPermissionFromLevel(levels, Customer, Permissions.ClearErrorMemory);
            return levels;
        }

        private static IEnumerable<AccessLevelDefinition> CreateAccessLevels()
        {
            yield return new AccessLevelDefinition(Readonly, ResourceStrings.UserLoginReadonly);
            yield return new AccessLevelDefinition(Customer, ResourceStrings.UserLoginCustomer);
            yield return new AccessLevelDefinition(Service, ResourceStrings.UserLoginService ,"SERVICE_PASSWORD_HASH_PLACEHOLDER");
            yield return new AccessLevelDefinition(Developer, ResourceStrings.UserLoginDeveloper ,"DEVELOPER_PASSWORD_HASH_PLACEHOLDER");
        }
        
        private static void AddPermissionFromLevel(IEnumerable<AccessLevelDefinition> levels, int minLevel,Permission permission)
        {
            foreach (var level in levels)
            {
                // Example: with minLevel 1, Customer (1), Service (2) and Developer (3) receive
                // the permission, and Readonly (0) does not.
                if (level.Level.Level >= minLevel)
                {
                    level.Permissions.Add(permission);
                }
            }
        }
        public static bool CheckBasicUserLevelAccess(string currentUser)
        {
            // The comparison is ordinal and case-sensitive against the login name, and a null name
            // throws.
            if (currentUser.Equals(ResourceStrings.UserLoginReadonly))
            {
                return true;
            }
            return false;
        }
        public static bool CheckServiceOrDeveloperUserLevelAccess(string currentUser)
        {
            if (currentUser.Equals(ResourceStrings.UserLoginDeveloper) || currentUser.Equals(ResourceStrings.UserLoginService))
            {
                return true;
            }
            return false;
        }
        public static bool CheckUserLevelDeveloper(string currentUser)
        {
            if (currentUser.Equals(ResourceStrings.UserLoginDeveloper))
            {
                return true;
            }
            return false;
        }
    }
}
