/*
 * Bootstraps infrastructure when the module loader creates and initializes this module. The
 * constructor pulls a logger and the resource loader out of the shared container, so both must
 * already be registered before this module is constructed. Initialize then puts two existing
 * singletons into the container and merges two style dictionaries from this assembly into the
 * application resources, with a log line before and after. The generic RegisterType helpers each
 * log the mapping and forward the call to the container.
 */
using Lorvidex.Services;
using DrabeTix.Localization;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using DalmeVia.Common;

namespace Lorvidex
{
    [Module(ModuleName = ModuleName)]
    public class InfrastructureModule : IModule
    {
        /// <summary>
        /// Serves both as the name in the Module attribute and as the name in every log line, so
        /// changing it changes how the module is identified.
        /// </summary>
        public const string ModuleName = "Lorvidex.DalmeVia.Advanced.Infrastructure.InfrastructureModule";
        private readonly IUnityContainer services;
        private readonly IResourceLoaderService resourceLoader;

        public InfrastructureModule(IUnityContainer services, IRegionManager regions)
        {
            this.services = services;
            var logger = this.services.Resolve<ILoggerFacade>();
            logger.Log(string.Format("Module '{0}' is loaded", ModuleName), Category.Debug, Priority.None);

			// Resolved once here and reused by LoadResources, so a container without this service
			// fails while the module is being built, not during Initialize.
			resourceLoader = this.services.Resolve<IResourceLoaderService>();
        }

        public void Initialize()
        {
            var logger = services.Resolve<ILoggerFacade>();
            logger.Log(string.Format("Module '{0}' is initializing", ModuleName), Category.Debug, Priority.None);
            // ContainerControlledLifetimeManager makes every later resolve return these same
            // existing objects instead of building new ones.
            services.RegisterInstance(ProjectManager.Instance, new ContainerControlledLifetimeManager());
            services.RegisterInstance(CultureManager.Instance, new ContainerControlledLifetimeManager());

            // Runs after registration, so the styles are merged only once the instances are
            // available in the container.
            LoadResources();

            logger.Log(string.Format("Module '{0}' is initialized", ModuleName), Category.Debug, Priority.None);
        }

        private void RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            var logger = services.Resolve<ILoggerFacade>();
            var message = string.Format("Module '{0}' register for service '{1}' type '{2}'", ModuleName, typeof(TFrom), typeof(TTo));
            logger.Log(message, Category.Debug, Priority.None);

            services.RegisterType<TFrom, TTo>();
        }

        private void RegisterType<TFrom, TTo>(string name) where TTo : TFrom
        {
            var logger = services.Resolve<ILoggerFacade>();
            var message = string.Format("Module '{0}' register for service '{1}' type '{2}' with name '{3}'", ModuleName, typeof(TFrom), typeof(TTo), name);
            logger.Log(message, Category.Debug, Priority.None);

            services.RegisterType<TFrom, TTo>(name);
        }

        /// <summary>
        /// Calls GetType on the lifetime manager while building the message, so a null manager
        /// throws before anything is registered.
        /// </summary>
        private void RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager) where TTo : TFrom
        {
            var logger = services.Resolve<ILoggerFacade>();
            var message = string.Format("Module '{0}' register for service '{1}' type '{2}' with lifetime '{3}'", ModuleName, typeof(TFrom), typeof(TTo), lifetimeManager.GetType());
            logger.Log(message, Category.Debug, Priority.None);

            services.RegisterType<TFrom, TTo>(lifetimeManager);
        }

        private void RegisterType<TFrom, TTo>(string name, LifetimeManager lifetimeManager) where TTo : TFrom
        {
            var logger = services.Resolve<ILoggerFacade>();
            var message = string.Format("Module '{0}' register for service '{1}' type '{2}' with name '{3}' and lifetime '{4}'", ModuleName, typeof(TFrom), typeof(TTo), name, lifetimeManager.GetType());
            logger.Log(message, Category.Debug, Priority.None);

            services.RegisterType<TFrom, TTo>(name, lifetimeManager);
        }


        private void LoadResources()
        {
            // The executing assembly is the one compiled with this class, so the pack URIs built
            // from its name point at dictionaries embedded here.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

			// Order matters: in merged dictionaries a later dictionary wins on duplicate keys, so
			// the second file overrides shared keys from the first.
			resourceLoader.LoadApplicationResourceDictionary("Controls/Styles/WorkingContentControl.xaml", assembly);
            resourceLoader.LoadApplicationResourceDictionary("Controls/Styles/LegacyContentControl.xaml", assembly);
        }
    }
}
