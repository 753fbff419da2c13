/*
 * Declares checks of whether the current user may read, or write, at a given AccessLevel.
 */
using Access;

namespace CoreComponents.BoundaryInterfaces
{
    public interface IUserAccessSpecifier
    {
        bool CanRead(AccessLevel readLevel);
        bool CanWrite(AccessLevel writeLevel);
    }
}
