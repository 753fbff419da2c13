/*
 * Parses a compact access string into per-level read and write flags and answers read and write
 * checks for a given access level. Each check maps the level to an index through
 * UserAccessLevelMap, and any index past the end of a list means no access.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Access;
using CoreComponents.BoundaryInterfaces;

namespace InterfaceAdapters.UserAccess
{
    public class UserAccessSpecifier : IUserAccessSpecifier
    {
        /// <summary>
        /// Index 0 in each list is filled from the rightmost character of the access string.
        /// </summary>
        private List<bool> WriteAccess { get; } = new List<bool>();
        private List<bool> ReadAccess  { get; } = new List<bool>();

        public bool CanRead(AccessLevel level)
        {
            var index = UserAccessLevelMap.GetUserAccessLevel(level);

            if (ReadAccess.Count <= index)
            {
                return false;
            }

            return ReadAccess[index];
        }

        public bool CanWrite(AccessLevel level)
        {
            var index = UserAccessLevelMap.GetUserAccessLevel(level);

            if (WriteAccess.Count <= index)
            {
                return false;
            }

            return WriteAccess[index];
        }

        public static UserAccessSpecifier ParseAccess(string userAccess)
        {
            var result = new UserAccessSpecifier();
            // Whitespace is removed and the string is reversed, so the character that ends the
            // access string is read first.
            var reversed = Regex.Replace(userAccess, "\\s", "").Reverse().ToArray();

            for (int i = 0; i < reversed.Length; i++)
            {
                var item = reversed[i];

                if (item.Equals('W') || item.Equals('w'))
                {
                    result.WriteAccess.Add(true);
                }
                else if (item.Equals('R') || item.Equals('r'))
                {
                    result.ReadAccess.Add(true);
                }
                else if (result.WriteAccess.Any() || i > 3)
                {
                    result.WriteAccess.Add(false);
                }
                else
                {
                    result.ReadAccess.Add(false);
                }
            }

            return result;
        }
    }
}
