// Stand-in for Microsoft.Practices.Unity's container: the old names and the calls the code makes,
// handed on to the served Unity 5.11 container (namespace Unity), which does the work.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using UnityLifetime = global::Unity.Lifetime;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer : IDisposable
    {
        IUnityContainer Parent { get; }

        IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager);

        IUnityContainer RegisterInstance(Type type, string name, object instance, LifetimeManager lifetimeManager);

        object Resolve(Type type, string name);

        IEnumerable<object> ResolveAll(Type type);

        object BuildUp(Type type, object existing, string name);

        bool IsRegistered(Type type, string name);

        IUnityContainer CreateChildContainer();
    }

    public abstract class LifetimeManager
    {
        internal abstract UnityLifetime.LifetimeManager Create();
    }

    public class ContainerControlledLifetimeManager : LifetimeManager
    {
        internal override UnityLifetime.LifetimeManager Create()
        {
            return new UnityLifetime.ContainerControlledLifetimeManager();
        }
    }

    public class ExternallyControlledLifetimeManager : LifetimeManager
    {
        internal override UnityLifetime.LifetimeManager Create()
        {
            return new UnityLifetime.ExternallyControlledLifetimeManager();
        }
    }

    public class TransientLifetimeManager : LifetimeManager
    {
        internal override UnityLifetime.LifetimeManager Create()
        {
            return new UnityLifetime.TransientLifetimeManager();
        }
    }

    /// <summary>Names the registration a constructor parameter or property is resolved with.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DependencyAttribute : Attribute
    {
        public DependencyAttribute()
        {
        }

        public DependencyAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }

    public class UnityContainer : IUnityContainer
    {
        private readonly global::Unity.IUnityContainer inner;

        public UnityContainer()
            : this(new global::Unity.UnityContainer(), null)
        {
        }

        private UnityContainer(global::Unity.IUnityContainer inner, IUnityContainer parent)
        {
            this.inner = inner;
            this.Parent = parent;
            // Code asks for the container under the old name, by resolution and by injection.
            inner.RegisterInstance(typeof(IUnityContainer), null, this, new UnityLifetime.ExternallyControlledLifetimeManager());
        }

        public IUnityContainer Parent { get; }

        public IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager)
        {
            this.inner.RegisterType(from, to, name, (UnityLifetime.ITypeLifetimeManager)lifetimeManager?.Create(), InjectionFor(to));
            return this;
        }

        public IUnityContainer RegisterInstance(Type type, string name, object instance, LifetimeManager lifetimeManager)
        {
            this.inner.RegisterInstance(type, name, instance, (UnityLifetime.IInstanceLifetimeManager)(lifetimeManager ?? new ContainerControlledLifetimeManager()).Create());
            return this;
        }

        public object Resolve(Type type, string name)
        {
            if (!type.IsInterface && !type.IsAbstract && !type.IsPrimitive && type != typeof(string) && !this.inner.IsRegistered(type, name))
            {
                // A concrete type is built as it comes; its named dependencies go through the old attribute.
                this.inner.RegisterType(type, type, name, null, InjectionFor(type));
            }
            return this.inner.Resolve(type, name);
        }

        public IEnumerable<object> ResolveAll(Type type)
        {
            return this.inner.ResolveAll(type);
        }

        public object BuildUp(Type type, object existing, string name)
        {
            return this.inner.BuildUp(type, existing, name);
        }

        public bool IsRegistered(Type type, string name)
        {
            return this.inner.IsRegistered(type, name);
        }

        public IUnityContainer CreateChildContainer()
        {
            return new UnityContainer(this.inner.CreateChildContainer(), this);
        }

        public void Dispose()
        {
            this.inner.Dispose();
        }

        /// <summary>
        /// The old [Dependency(name)] on a constructor parameter becomes Unity's resolved parameter
        /// of that name; types without it are left to Unity's own constructor choice.
        /// </summary>
        private static global::Unity.Injection.InjectionMember[] InjectionFor(Type type)
        {
            if (type == null)
            {
                return new global::Unity.Injection.InjectionMember[0];
            }
            foreach (var ctor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = ctor.GetParameters();
                if (!parameters.Any(p => p.IsDefined(typeof(DependencyAttribute), false)))
                {
                    continue;
                }
                object[] values = parameters.Select(p =>
                {
                    var attribute = (DependencyAttribute)Attribute.GetCustomAttribute(p, typeof(DependencyAttribute));
                    return (object)new global::Unity.Injection.ResolvedParameter(p.ParameterType, attribute?.Name);
                }).ToArray();
                return new global::Unity.Injection.InjectionMember[] { new global::Unity.Injection.InjectionConstructor(values) };
            }
            return new global::Unity.Injection.InjectionMember[0];
        }
    }

    /// <summary>
    /// What a registration injects beyond the constructor the container picks; the code passes
    /// only empty arrays of it, so no kind of member is written here.
    /// </summary>
    public abstract class InjectionMember
    {
    }

    public static class UnityContainerExtensions
    {
        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), null, null);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), null, lifetimeManager);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, string name, params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), name, null);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), name, lifetimeManager);
        }

        public static IUnityContainer RegisterInstance(this IUnityContainer container, Type type, object instance)
        {
            return container.RegisterInstance(type, null, instance, null);
        }

        public static IUnityContainer RegisterInstance<T>(this IUnityContainer container, T instance)
        {
            return container.RegisterInstance(typeof(T), null, instance, null);
        }

        public static IUnityContainer RegisterInstance<T>(this IUnityContainer container, T instance, LifetimeManager lifetimeManager)
        {
            return container.RegisterInstance(typeof(T), null, instance, lifetimeManager);
        }

        public static IUnityContainer RegisterInstance<T>(this IUnityContainer container, string name, T instance)
        {
            return container.RegisterInstance(typeof(T), name, instance, null);
        }

        public static IUnityContainer RegisterInstance<T>(this IUnityContainer container, string name, T instance, LifetimeManager lifetimeManager)
        {
            return container.RegisterInstance(typeof(T), name, instance, lifetimeManager);
        }

        public static T Resolve<T>(this IUnityContainer container)
        {
            return (T)container.Resolve(typeof(T), null);
        }

        public static T Resolve<T>(this IUnityContainer container, string name)
        {
            return (T)container.Resolve(typeof(T), name);
        }

        public static object Resolve(this IUnityContainer container, Type type)
        {
            return container.Resolve(type, null);
        }

        public static IEnumerable<T> ResolveAll<T>(this IUnityContainer container)
        {
            return container.ResolveAll(typeof(T)).Cast<T>();
        }

        public static T BuildUp<T>(this IUnityContainer container, T existing)
        {
            return (T)container.BuildUp(typeof(T), existing, null);
        }

        public static bool IsRegistered<T>(this IUnityContainer container)
        {
            return container.IsRegistered(typeof(T), null);
        }
    }
}
