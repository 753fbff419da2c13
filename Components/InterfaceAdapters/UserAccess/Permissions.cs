/*
 * Defines shared permission objects for writing parameters and clearing error memory.
 */
using Access;

namespace InterfaceAdapters.UserAccess
{
    public class Permissions
    {
        public static Permission WriteParameters { get; } = new Permission("Write parameters");
        public static Permission ClearErrorMemory { get; } = new Permission("Clear error memory");
    }
}
