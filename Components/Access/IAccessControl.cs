/*
 * Contract for an access controller. Init supplies the levels, RequestAccess moves between them by
 * password, and HasPermission checks the current level by object or by name. AccessLevelChanged
 * reports each successful switch, while Current and AvailableAccessLevels expose the state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Access
{
    public interface IAccessControl
    {
        void Init(IEnumerable<AccessLevelDefinition> accessLevels);
        bool RequestAccess(int level, string plainPassword);
        bool HasPermission(Permission permission);
        bool HasPermission(string permission);

        event EventHandler<AccessLevelChangedEventArgs> AccessLevelChanged;

        AccessLevel Current { get; }
        ReadOnlyCollection<AccessLevel> AvailableAccessLevels { get; }
    }
}
