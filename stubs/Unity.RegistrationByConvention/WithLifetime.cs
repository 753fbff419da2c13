// Stand-in for Unity.RegistrationByConvention.WithLifetime (Unity.RegistrationByConvention is not
// served on the package registry): only ContainerControlled, which the program's DependencyInjector calls.
using System;
using Unity.Lifetime;

namespace Unity.RegistrationByConvention
{
    public static class WithLifetime
    {
        /// <summary>
        /// A new ContainerControlledLifetimeManager for each registration (one instance per
        /// registration; a lifetime manager cannot be shared by two registrations).
        /// </summary>
        public static LifetimeManager ContainerControlled(Type type)
        {
            return new ContainerControlledLifetimeManager();
        }
    }
}
