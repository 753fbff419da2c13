/*
 * Maps an access level to an index into the read and write flag lists of UserAccessSpecifier.
 * Readonly and Customer share index 0.
 */
using System.Collections.Generic;
using Access;

namespace InterfaceAdapters.UserAccess
{
    internal static class UserAccessLevelMap
    {
        private static Dictionary<int, int> levels = new Dictionary<int, int>
        {
            {AccessLevels.Readonly, 0   },
            {AccessLevels.Customer, 0   },
            {AccessLevels.Service , 1   },
            {AccessLevels.Developer , 2 }
        };

        public static int GetUserAccessLevel(AccessLevel level)
        {
            // If a level is not in the table, the dictionary indexer throws KeyNotFoundException.
            return levels[level.Level];
        }
    }
}
