/*
 * Interface over a dependency injection container: register types, resolve one or all instances by
 * type, and build up existing objects.
 */
using System;
using System.Collections.Generic;

namespace InterfaceAdapters
{
    public interface IDependencyInjector
    {
        object Container { get; }

        Type BuildUp(object instance);

        void RegisterInterfaces();

        void RegisterType<T1, T2>();

        T Resolve<T>();

        object Resolve(Type t);

        IEnumerable<object> ResolveAll(Type t);
    }
}
