// Stand-in for Unity.RegistrationByConvention's RegisterTypes extension (Unity.RegistrationByConvention
// is not served on the package registry): the one overload the program's DependencyInjector calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Injection;
using Unity.Lifetime;

namespace Unity.RegistrationByConvention
{
    public static class RegistrationByConventionExtensions
    {
        /// <summary>
        /// Registers each type under each of its from-types (getFromTypes) with the name and a
        /// lifetime manager of its own per registration; a type with no from-types is registered
        /// as itself, but only when it has a lifetime manager or injection members. Without
        /// overwriteExistingMappings, a from-type already mapped to another type throws.
        /// </summary>
        public static IUnityContainer RegisterTypes(this IUnityContainer container, IEnumerable<Type> types,
            Func<Type, IEnumerable<Type>> getFromTypes = null, Func<Type, string> getName = null,
            Func<Type, LifetimeManager> getLifetimeManager = null,
            Func<Type, IEnumerable<InjectionMember>> getInjectionMembers = null,
            bool overwriteExistingMappings = false)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));
            if (types == null)
                throw new ArgumentNullException(nameof(types));

            getFromTypes = getFromTypes ?? (t => Type.EmptyTypes);
            getName = getName ?? (t => null);
            getLifetimeManager = getLifetimeManager ?? (t => null);
            getInjectionMembers = getInjectionMembers ?? (t => Enumerable.Empty<InjectionMember>());

            foreach (var type in types)
            {
                var fromTypes = (getFromTypes(type) ?? Type.EmptyTypes).Where(t => t != typeof(IDisposable)).ToArray();
                var name = getName(type);
                var members = (getInjectionMembers(type) ?? Enumerable.Empty<InjectionMember>()).ToArray();

                if (fromTypes.Length == 0)
                {
                    var lifetime = getLifetimeManager(type);
                    if (lifetime != null || members.Length > 0)
                        container.RegisterType(null, type, name, (ITypeLifetimeManager)lifetime, members);
                    continue;
                }

                foreach (var fromType in fromTypes)
                {
                    if (!overwriteExistingMappings)
                    {
                        var existing = container.Registrations.FirstOrDefault(r => r.RegisteredType == fromType && r.Name == name);
                        if (existing != null && existing.MappedToType != type)
                            throw new InvalidOperationException($"{fromType} is already mapped to {existing.MappedToType}, not {type}.");
                    }

                    container.RegisterType(fromType, type, name, (ITypeLifetimeManager)getLifetimeManager(type), members);
                }
            }

            return container;
        }
    }
}
