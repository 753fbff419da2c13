/*
 * Declares three yes-or-no checks of a named user's access level, running from basic, through
 * service-or-developer, to developer.
 */
namespace CoreComponents.BoundaryInterfaces
{
    public interface IAccessLevelsGateway
    {
        bool CheckBasicUserLevelAccess(string currentUser);
        bool CheckUserLevelServiceOrDeveloper(string currentUser);
        bool CheckUserLevelDeveloper(string currentUser);
    }
}
