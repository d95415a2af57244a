/*
 * Registers the project setup module with the composite application. Its attributes name it and
 * declare dependencies on the infrastructure and shell modules, so those are initialized first.
 * Initialize registers ProjectManagerModel with a container-controlled lifetime, so the container
 * hands out one shared instance. Each registration goes through a RegisterType overload that logs
 * the service type, implementation type and any name or lifetime before delegating to the Unity
 * container.
 */
using System.Windows;
using Lorvidex.Data;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;

namespace Lorvidex
{
    [Module(ModuleName = "Lorvidex.DalmeVia.Advanced.Modules.ProjectSetupModule")]
    [ModuleDependency("Lorvidex.DalmeVia.Advanced.Infrastructure.InfrastructureModule")]
    [ModuleDependency("Lorvidex.DalmeVia.Advanced.Modules.ShellModule")]
    public class ProjectSetupModule : IModule
    {
        /// <summary>
        /// Kept equal to the ModuleName given in the Module attribute; here it is used only in log
        /// messages.
        /// </summary>
        public const string ModuleName = "Lorvidex.DalmeVia.Advanced.Modules.ProjectSetupModule";
        private readonly IUnityContainer services;

        #region Life time and Event handling
        /// <summary>
        /// Stores the container for Initialize; the logger is resolved from it on each use rather
        /// than kept in a field.
        /// </summary>
        public ProjectSetupModule(IUnityContainer services, IRegionManager regions)
        {
            this.services = services;
            var logger = this.services.Resolve<ILoggerFacade>();
            logger.Log(string.Format("Module '{0}' is loaded", ModuleName), Category.Debug, Priority.None);
        }

        public void Initialize()
        {
            var logger = this.services.Resolve<ILoggerFacade>();
            logger.Log(string.Format("Module '{0}' is initializing", ModuleName), Category.Debug, Priority.None);

            // ContainerControlledLifetimeManager makes every later Resolve return the same
            // ProjectManagerModel, so all consumers share one project list and one set of
            // commands.
            this.RegisterType<ProjectManagerModel, ProjectManagerModel>(new ContainerControlledLifetimeManager());

            logger.Log(string.Format("Module '{0}' is initialized", ModuleName), Category.Debug, Priority.None);
        }

        /// <summary>
        /// Each overload resolves the logger, logs the mapping and forwards to the matching Unity
        /// RegisterType with an empty injection member array; only the lifetime overload is called
        /// in this class.
        /// </summary>
        private void RegisterType<TFrom, TTo>()
            where TTo : TFrom
        {
            ILoggerFacade logger = this.services.Resolve<ILoggerFacade>();
            string message = string.Format("Module '{0}' register for service '{1}' type '{2}'", ModuleName, typeof(TFrom), typeof(TTo));
            logger.Log(message, Category.Debug, Priority.None);
            services.RegisterType<TFrom, TTo>(new InjectionMember[] { });
        }

        private void RegisterType<TFrom, TTo>(string name)
            where TTo : TFrom
        {
            ILoggerFacade logger = this.services.Resolve<ILoggerFacade>();
            string message = string.Format("Module '{0}' register for service '{1}' type '{2}' with name '{3}'", ModuleName, typeof(TFrom), typeof(TTo), name);
            logger.Log(message, Category.Debug, Priority.None);
            services.RegisterType<TFrom, TTo>(name, new InjectionMember[] { });
        }

        private void RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager)
            where TTo : TFrom
        {
            ILoggerFacade logger = this.services.Resolve<ILoggerFacade>();
            string message = string.Format("Module '{0}' register for service '{1}' type '{2}' with lifetime '{3}'", ModuleName, typeof(TFrom), typeof(TTo), lifetimeManager.GetType());
            logger.Log(message, Category.Debug, Priority.None);
            services.RegisterType<TFrom, TTo>(lifetimeManager, new InjectionMember[] { });
        }

        private void RegisterType<TFrom, TTo>(string name, LifetimeManager lifetimeManager)
            where TTo : TFrom
        {
            ILoggerFacade logger = this.services.Resolve<ILoggerFacade>();
            string message = string.Format("Module '{0}' register for service '{1}' type '{2}' with name '{3}' and lifetime '{4}'", ModuleName, typeof(TFrom), typeof(TTo), name, lifetimeManager.GetType());
            logger.Log(message, Category.Debug, Priority.None);
            services.RegisterType<TFrom, TTo>(name, lifetimeManager, new InjectionMember[] { });
        }

        #endregion
    }
}
