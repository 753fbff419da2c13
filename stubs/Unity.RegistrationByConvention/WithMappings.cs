// Stand-in for Unity.RegistrationByConvention.WithMappings (Unity.RegistrationByConvention is not
// served on the package registry): only FromMatchingInterface, which the program's DependencyInjector calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Unity.RegistrationByConvention
{
    public static class WithMappings
    {
        /// <summary>
        /// The interface named "I" + the class name (MyType: IMyType), or none.
        /// </summary>
        public static IEnumerable<Type> FromMatchingInterface(Type implementationType)
        {
            var name = "I" + implementationType.Name;
            var match = implementationType.GetInterfaces().FirstOrDefault(i => i.Name == name);
            return match != null ? new[] { match } : Type.EmptyTypes;
        }
    }
}
