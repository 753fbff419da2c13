/*
 * Bundles an access level with its stored password hash and a permission set that starts empty and
 * is filled by the caller before AccessControl.Init reads it.
 */
using System.Collections.Generic;

namespace Access {
    public class AccessLevelDefinition {
        /// <summary>
        /// Without a password, the hash of an empty string is stored, so RequestAccess with an
        /// empty password opens this level.
        /// </summary>
        public AccessLevelDefinition(int level, string name ): this(level, name, Encoder.EncodePassword("")) { }
        public AccessLevelDefinition(int level, string name, string passwordHash) {
            Level = new AccessLevel() { 
                Level = level,
                Name = name
            };
            PasswordHash = passwordHash;
            Permissions = new HashSet<Permission>();
        }

        public AccessLevel Level { get; set; }
        public string PasswordHash { get; set; }
        public HashSet<Permission> Permissions { get; set; }
    }
}
