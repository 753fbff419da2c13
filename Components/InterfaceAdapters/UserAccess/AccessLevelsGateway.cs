/*
 * Exposes the static login-name checks of AccessLevels through the IAccessLevelsGateway interface,
 * passing each user name straight through and returning the result unchanged.
 */
using CoreComponents.BoundaryInterfaces;

namespace InterfaceAdapters.UserAccess
{
    public class AccessLevelsGateway : IAccessLevelsGateway
    {
        public bool CheckBasicUserLevelAccess(string currentUser)
        {
            return AccessLevels.CheckBasicUserLevelAccess(currentUser);
        }

        public bool CheckUserLevelServiceOrDeveloper(string currentUser)
        {
            return AccessLevels.CheckServiceOrDeveloperUserLevelAccess(currentUser);
        }

        public bool CheckUserLevelDeveloper(string currentUser)
        {
            return AccessLevels.CheckUserLevelDeveloper(currentUser);
        }
    }
}
