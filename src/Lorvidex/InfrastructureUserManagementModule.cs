/*
 * Registers the role service with the Unity container when the module framework initializes this
 * module, and logs each step at debug level. The constructor only resolves the logger and reports
 * that the module is loaded. Initialize performs the registration between two log lines. Every
 * RegisterType helper works the same way: it builds a message naming the service type, the
 * implementation type and any name or lifetime, logs it, then passes the same arguments to the
 * container.
 */
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;

namespace Lorvidex
{
	/// <summary>
	/// The dependency makes the module framework load and initialize the named infrastructure
	/// module before this one.
	/// </summary>
	[Module(ModuleName = "Lorvidex.DalmeVia.Advanced.Infrastructure.InfrastructureUserManagementModule")]
	[ModuleDependency("Lorvidex.DalmeVia.Advanced.Infrastructure.InfrastructureModule")]
    public class InfrastructureUserManagementModule : IModule
    {
        public const string ModuleName = "Lorvidex.DalmeVia.Advanced.Infrastructure.InfrastructureUserManagementModule";

        /// <summary>
        /// The container passed in at construction; each method resolves the logger from it again
        /// instead of keeping a logger field.
        /// </summary>
        private readonly IUnityContainer services;

        public InfrastructureUserManagementModule(IUnityContainer services, IRegionManager regions)
        {
            this.services = services;
            this.services.Resolve<ILoggerFacade>().Log(string.Format("Module '{0}' is loaded", ModuleName), Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);
        }

        public void Initialize()
        {
            ILoggerFacade logger = services.Resolve<ILoggerFacade>();
            logger.Log(string.Format("Module '{0}' is initializing", ModuleName), Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);

            // ContainerControlledLifetimeManager makes the container return one RoleService
            // instance for every resolve of IRoleService, so all consumers share the same current
            // role and user.
            RegisterType<Lorvidex.Services.IRoleService, Lorvidex.Services.RoleService>(new ContainerControlledLifetimeManager());

            logger.Log(string.Format("Module '{0}' is initialized", ModuleName), Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);
        }

        private void RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            ILoggerFacade logger = services.Resolve<ILoggerFacade>();
            var message = string.Format("Module '{0}' register for service '{1}' type '{2}'", ModuleName, typeof(TFrom), typeof(TTo));
            logger.Log(message, Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);
            // The log line is written before the registration, so a registration that throws is
            // still preceded by its message.
            services.RegisterType<TFrom, TTo>();
        }

        private void RegisterType<TFrom, TTo>(string name) where TTo : TFrom
        {
            ILoggerFacade logger = services.Resolve<ILoggerFacade>();
            var message = string.Format("Module '{0}' register for service '{1}' type '{2}' with name '{3}'", ModuleName, typeof(TFrom), typeof(TTo), name);
            logger.Log(message, Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);
            services.RegisterType<TFrom, TTo>(name);
        }

        private void RegisterType<TFrom, TTo>(Microsoft.Practices.Unity.LifetimeManager lifetimeManager) where TTo : TFrom
        {
            ILoggerFacade logger = services.Resolve<ILoggerFacade>();
            // Only the lifetime manager's type is logged, for example
            // ContainerControlledLifetimeManager, not its state.
            var message = string.Format("Module '{0}' register for service '{1}' type '{2}' with lifetime '{3}'", ModuleName, typeof(TFrom), typeof(TTo), lifetimeManager.GetType());
            logger.Log(message, Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);
            services.RegisterType<TFrom, TTo>(lifetimeManager);
        }

        private void RegisterType<TFrom, TTo>(string name, Microsoft.Practices.Unity.LifetimeManager lifetimeManager) where TTo : TFrom
        {
            ILoggerFacade logger = services.Resolve<ILoggerFacade>();
            var message = string.Format("Module '{0}' register for service '{1}' type '{2}' with name '{3}' and lifetime '{4}'", ModuleName, typeof(TFrom), typeof(TTo), name, lifetimeManager.GetType());
            logger.Log(message, Microsoft.Practices.Composite.Logging.Category.Debug, Microsoft.Practices.Composite.Logging.Priority.None);
            services.RegisterType<TFrom, TTo>(name, lifetimeManager);
        }

    }
}
