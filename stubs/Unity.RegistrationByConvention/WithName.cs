// Stand-in for Unity.RegistrationByConvention.WithName (Unity.RegistrationByConvention is not
// served on the package registry): only Default, which the program's DependencyInjector calls.
using System;

namespace Unity.RegistrationByConvention
{
    public static class WithName
    {
        /// <summary>
        /// No name: the default registration.
        /// </summary>
        public static string Default(Type type)
        {
            return null;
        }
    }
}
