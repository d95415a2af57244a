// Stand-in for Microsoft.Practices.Composite.UnityExtensions: the bootstrapper that builds the
// container, registers the library's services, creates the shell and runs the modules.
using System;
using System.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Composite.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        private class TraceLogger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority)
            {
                System.Diagnostics.Trace.WriteLine(category + ": " + message);
            }
        }

        private readonly ILoggerFacade defaultLogger = new TraceLogger();

        public IUnityContainer Container { get; private set; }

        protected virtual ILoggerFacade LoggerFacade => this.defaultLogger;

        public void Run()
        {
            ILoggerFacade logger = this.LoggerFacade;
            if (logger == null)
            {
                throw new InvalidOperationException("No logger facade.");
            }
            this.Container = this.CreateContainer();
            this.ConfigureContainer();
            this.ConfigureRegionAdapterMappings();
            DependencyObject shell = this.CreateShell();
            if (shell != null)
            {
                RegionManager.SetRegionManager(shell, this.Container.Resolve<IRegionManager>());
            }
            this.InitializeModules();
            logger.Log("Bootstrapper sequence completed", Category.Debug, Priority.Low);
        }

        protected virtual IUnityContainer CreateContainer()
        {
            return new UnityContainer();
        }

        protected virtual void ConfigureContainer()
        {
            this.Container.RegisterInstance<ILoggerFacade>(this.LoggerFacade);
            IModuleCatalog catalog = this.GetModuleCatalog();
            if (catalog != null)
            {
                this.Container.RegisterInstance<IModuleCatalog>(catalog);
            }
            this.RegisterTypeIfMissing<IEventAggregator, EventAggregator>();
            this.RegisterTypeIfMissing<IRegionManager, RegionManager>();
            this.RegisterTypeIfMissing<IRegionBehaviorFactory, RegionBehaviorFactory>();
            this.RegisterTypeIfMissing<RegionAdapterMappings, RegionAdapterMappings>();
            this.RegisterTypeIfMissing<IModuleManager, ModuleManager>();
        }

        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            return this.Container.TryResolve<RegionAdapterMappings>();
        }

        protected virtual void InitializeModules()
        {
            IModuleManager manager = this.Container.TryResolve<IModuleManager>();
            if (manager == null)
            {
                throw new InvalidOperationException("No module manager registered.");
            }
            manager.Run();
        }

        protected virtual IModuleCatalog GetModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected abstract DependencyObject CreateShell();

        private void RegisterTypeIfMissing<TFrom, TTo>() where TTo : TFrom
        {
            if (!this.Container.IsRegistered<TFrom>())
            {
                this.Container.RegisterType<TFrom, TTo>(new ContainerControlledLifetimeManager());
            }
        }
    }

    public static class UnityContainerHelper
    {
        /// <summary>The resolved instance, or the default when it cannot be built.</summary>
        public static T TryResolve<T>(this IUnityContainer container)
        {
            try
            {
                return container.Resolve<T>();
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
