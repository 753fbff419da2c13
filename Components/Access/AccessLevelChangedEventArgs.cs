/*
 * Carries the level before and after a successful RequestAccess to AccessLevelChanged handlers.
 */
using System;

namespace Access {
    public class AccessLevelChangedEventArgs: EventArgs {
        public AccessLevel OldLevel { get; set; }
        public AccessLevel NewLevel { get; set; }
    }
}
