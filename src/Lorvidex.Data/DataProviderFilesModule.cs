using System;
using System.Windows;

using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;

namespace Lorvidex.Data
{
    /// <summary>
    /// The validation module must be loaded first, so this module can rely on what it provides.
    /// </summary>
    [Module(ModuleName = DataProviderFilesModule.ModuleName), ModuleDependency("Lorvidex.DalmeVia.Advanced.Modules.ValidationModule")]
    public class DataProviderFilesModule : IModule
	{
        /// <summary>
        /// The name under which this module should be known within the IModuleManager and the IModuleCatalog.
        /// </summary>
        public const string ModuleName = "Lorvidex.DalmeVia.Advanced.DataProvider.Files.DataProviderFilesModule";

        /// <summary>
        /// Store for unity container reference
        /// </summary>
        private readonly IUnityContainer services;

        /// <summary>
        /// Ctor for module with required modules injected
        /// </summary>
        public DataProviderFilesModule(IUnityContainer services, IRegionManager regions)
        {
            // store all reference
            this.services = services;

            // (optional) initialize logging
            services.Resolve<ILoggerFacade>().Log(String.Format("Module '{0}' is loaded", ModuleName), Category.Debug, Priority.None);
        }

        /// <summary>
        /// Initialize module
        /// </summary>
        public void Initialize()
        {
            // The constructor and the registration helpers resolve the logger through the
            // container. Initialize currently only logs and registers nothing.
            ILoggerFacade logger;

            // (optional)
            logger = services.Resolve<ILoggerFacade>();
            logger.Log(String.Format("Module '{0}' is initializing", ModuleName), Category.Debug, Priority.None);

            // (optional)
            logger.Log(String.Format("Module '{0}' is initialized", ModuleName), Category.Debug, Priority.None);
        }

        /// <summary>
        /// Register an interface and an implementation type with the container.
        /// </summary>
        private void RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            // Every registration is logged at debug level before it is made, so the container
            // contents can be traced from the log.
            ILoggerFacade logger;
            String message;

            // (optional)
            logger = services.Resolve<ILoggerFacade>();
            message = String.Format("Module '{0}' register for service '{1}' type '{2}'", ModuleName, typeof(TFrom), typeof(TTo));
            logger.Log(message, Category.Debug, Priority.None);

            // register
            services.RegisterType<TFrom, TTo>();
        }

        /// <summary>
        /// Register an interface and an implementation type with the container.
        /// </summary>
        /// <param name="name">Register with a specific name</param>
        private void RegisterType<TFrom, TTo>(string name) where TTo : TFrom
        {
            // The named overload lets several implementations of one interface coexist. They are
            // resolved through [Dependency(name)].
            ILoggerFacade logger;
            String message;

            // (optional)
            logger = services.Resolve<ILoggerFacade>();
            message = String.Format("Module '{0}' register for service '{1}' type '{2}' with name '{3}'", ModuleName, typeof(TFrom), typeof(TTo), name);
            logger.Log(message, Category.Debug, Priority.None);

            // register
            services.RegisterType<TFrom, TTo>(name);
        }

        /// <summary>
        /// Register an interface and an implementation type with the container.
        /// </summary>
        private void RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager) where TTo : TFrom
        {
            // The lifetime manager type is logged so that singleton and transient registrations
            // can be told apart in the trace.
            ILoggerFacade logger;
            String message;

            // (optional)
            logger = services.Resolve<ILoggerFacade>();
            message = String.Format("Module '{0}' register for service '{1}' type '{2}' with lifetime '{3}'", ModuleName, typeof(TFrom), typeof(TTo), lifetimeManager.GetType());
            logger.Log(message, Category.Debug, Priority.None);

            // register
            services.RegisterType<TFrom, TTo>(lifetimeManager);
        }

        /// <summary>
        /// Register an interface and an implementation type with the container.
        /// </summary>
        private void RegisterType<TFrom, TTo>(String name, LifetimeManager lifetimeManager) where TTo : TFrom
        {
            // Combines a name with a lifetime. The same logging applies as in the other overloads.
            ILoggerFacade logger;
            String message;

            // (optional)
            logger = services.Resolve<ILoggerFacade>();
            message = String.Format("Module '{0}' register for service '{1}' type '{2}' with name '{3}' and lifetime '{4}'", ModuleName, typeof(TFrom), typeof(TTo), name, lifetimeManager.GetType());
            logger.Log(message, Category.Debug, Priority.None);

            // register
            services.RegisterType<TFrom, TTo>(name, lifetimeManager);
        }
    }
}
