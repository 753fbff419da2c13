/*
 * Holds the active access level and answers permission checks against it. Init turns the
 * definitions into a list of levels, a level-to-hash map and a level-to-permission lookup, then
 * makes the first level current. Init must run before the other members, because they read these
 * collections. RequestAccess hashes the password with Encoder and compares it with the stored
 * hash; on a match it switches Current and raises AccessLevelChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Access {
    public class AccessControl : IAccessControl {
        private List<AccessLevel> levels;
        private Dictionary<int, string> passwords;
        private ILookup<int, Permission> permissions;

        public void Init(IEnumerable<AccessLevelDefinition> accessLevels) {
            levels = accessLevels.Select(a => a.Level).ToList();
            // ToDictionary throws if two definitions share a level number, so each level has
            // exactly one hash.
            passwords = accessLevels.ToDictionary(a => a.Level.Level, a => a.PasswordHash);
            permissions = accessLevels
                .SelectMany(a => a.Permissions.Select(p => new { Level = a.Level.Level, Permission = p}))
                .ToLookup(a => a.Level, a => a.Permission); 
            
            // Throws on an empty sequence; the first definition given becomes the starting level,
            // whatever its number.
            Current = levels.First();
        }

		public event EventHandler<AccessLevelChangedEventArgs> AccessLevelChanged;

        public AccessLevel Current { get; private set; } = new AccessLevel() { Level = 0, Name = "Default" };
        public ReadOnlyCollection<AccessLevel> AvailableAccessLevels { 
            get { return levels.AsReadOnly(); } 
        }

        public bool HasPermission(Permission permission) {
            // A lookup returns an empty sequence for a level with no permissions, so this gives
            // false rather than throwing.
            return permissions[Current.Level].Contains(permission);
        }

        public bool HasPermission(string permission) {
            return permissions[Current.Level].Any(p => p.Name == permission);
        }

        public bool RequestAccess(int level, string plainPassword) {
            var hash = Encoder.EncodePassword(plainPassword);

            if(passwords.TryGetValue(level, out var pass) && pass == hash) {
                var oldlevel = Current;
                Current = levels.First(a => a.Level == level);
                // The event fires even when the requested level equals the current one.
                RaiseChangeEvent(oldlevel);
                return true;
            }
            return false;
        }

        private void RaiseChangeEvent(AccessLevel oldLevel) {
            AccessLevelChanged?.Invoke(this, new AccessLevelChangedEventArgs {
                OldLevel = oldLevel,
                NewLevel = Current
            });
        }
    }
}
