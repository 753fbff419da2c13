// Stand-in for Unity.RegistrationByConvention.AllClasses (Unity.RegistrationByConvention is not
// served on the package registry): only FromLoadedAssemblies, which the program's DependencyInjector calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Unity.RegistrationByConvention
{
    public static class AllClasses
    {
        /// <summary>
        /// Every visible, non-abstract class of the assemblies loaded in the current application
        /// domain, without the runtime's own assemblies, Unity's and dynamic ones. Types that cannot
        /// be loaded (for example, ones naming an assembly this machine lacks) are skipped.
        /// </summary>
        public static IEnumerable<Type> FromLoadedAssemblies(bool includeSystemAssemblies = false, bool includeUnityAssemblies = false,
            bool includeDynamicAssemblies = false, bool skipOnError = true)
        {
            var systemProduct = ProductOf(typeof(object).Assembly);

            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => (includeDynamicAssemblies || !a.IsDynamic)
                            && (includeSystemAssemblies || ProductOf(a) != systemProduct)
                            && (includeUnityAssemblies || !IsUnityAssembly(a)))
                .SelectMany(a => ClassesOf(a, skipOnError))
                .ToList();
        }

        private static IEnumerable<Type> ClassesOf(Assembly assembly, bool skipOnError)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                if (!skipOnError)
                    throw;
                types = e.Types.Where(t => t != null).ToArray();
            }

            foreach (var type in types)
            {
                bool take;
                try
                {
                    // Reading the interfaces makes a type whose interfaces cannot load throw here.
                    take = type.IsClass && !type.IsAbstract && type.IsVisible && type.GetInterfaces() != null;
                }
                catch (Exception)
                {
                    if (!skipOnError)
                        throw;
                    take = false;
                }

                if (take)
                    yield return type;
            }
        }

        private static string ProductOf(Assembly assembly)
        {
            try
            {
                return assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool IsUnityAssembly(Assembly assembly)
        {
            var name = assembly.GetName().Name;
            return name == "Unity" || name.StartsWith("Unity.", StringComparison.Ordinal);
        }
    }
}
