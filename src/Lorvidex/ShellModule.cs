/*
 * Prism module descriptor for the shell, loaded after the two infrastructure modules named in its
 * dependency attributes. It keeps the container injected by the module loader. The constructor and
 * Initialize only write debug log entries. Four private RegisterType overloads each log a message,
 * then forward to the matching Unity RegisterType overload: plain, named, with a lifetime manager,
 * or named with a lifetime manager.
 */
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using Lorvidex.Data;
using System;
using System.Windows.Interop;

namespace Lorvidex
{
	/// <summary>
	/// This name must match the ModuleName constant, which the code uses only in log messages.
	/// </summary>
	[Module(ModuleName = "Lorvidex.DalmeVia.Advanced.Modules.ShellModule")]
	[ModuleDependency("Lorvidex.DalmeVia.Advanced.Infrastructure.InfrastructureModule")]
	[ModuleDependency("Lorvidex.DalmeVia.Advanced.Infrastructure.InfrastructureUserManagementModule")]
	public class ShellModule : IModule
	{
		#region Variables////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Holds the current container.
		/// Container is an actual dependency injection container, which supports the required feature set.
		/// It correctly supports all levels of container hierarchies, including going down to disposing 
		/// and cleaning all services and container resources; as well as managing singletons correctly with a proper lifetime;
		/// as well as providing extensibility support.
		/// </summary>
		private readonly IUnityContainer services;

		public const string ModuleName = "Lorvidex.DalmeVia.Advanced.Modules.ShellModule";

		#endregion

		#region Construction/////////////////////////////////////////////////////////////////////////

		public ShellModule(IUnityContainer services, IRegionManager regions)
		{
			// The container is kept for Initialize and the registration helpers.
			this.services = services;

			// log start up...
			this.services.Resolve<ILoggerFacade>().Log(
				String.Format("Module '{0}' is loaded", ModuleName), Category.Debug, Priority.None);
		}

		public void Initialize()
		{
			// The logger is resolved on each call rather than stored.
			ILoggerFacade logger = this.services.Resolve<ILoggerFacade>();

			logger.Log(
				String.Format("Module '{0}' is initializing", ModuleName), Category.Debug, Priority.None);
			logger.Log(String.Format("Module '{0}' is initialized", ModuleName), Category.Debug, Priority.None);
		}
		#endregion

		#region DI Registration//////////////////////////////////////////////////////////////////////

		private void RegisterType<TFrom, TTo>()
			where TTo : TFrom
		{
			ILoggerFacade logger = this.services.Resolve<ILoggerFacade>();
			// typeof values print as full type names, for example "Module
			// 'Lorvidex.DalmeVia.Advanced.Modules.ShellModule' register for service
			// 'Lorvidex.Data.ISelectionScope' type 'Lorvidex.Data.SelectionScope'".
			string message = String.Format("Module '{0}' register for service '{1}' type '{2}'",
				ModuleName, typeof(TFrom), typeof(TTo));
			logger.Log(message, Category.Debug, Priority.None);

			// The message is logged before registering, so it appears even when the registration
			// call throws.
			this.services.RegisterType<TFrom, TTo>();
		}

		private void RegisterType<TFrom, TTo>(string name)
			where TTo : TFrom
		{
			ILoggerFacade logger = this.services.Resolve<ILoggerFacade>();
			string message = String.Format("Module '{0}' register for service '{1}' type '{2}' with name '{3}'",
				ModuleName, typeof(TFrom), typeof(TTo), name);
			logger.Log(message, Category.Debug, Priority.None);

			// The name is passed through unchanged and becomes the key for a later named resolve.
			this.services.RegisterType<TFrom, TTo>(name);
		}

		private void RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager)
			where TTo : TFrom
		{
			ILoggerFacade logger = this.services.Resolve<ILoggerFacade>();
			// The lifetime manager's runtime type is logged, not its state. A null lifetimeManager
			// throws at GetType before anything is registered.
			string message = String.Format("Module '{0}' register for service '{1}' type '{2}' with lifetime '{3}'",
				ModuleName, typeof(TFrom), typeof(TTo), lifetimeManager.GetType());
			logger.Log(message, Category.Debug, Priority.None);

			this.services.RegisterType<TFrom, TTo>(lifetimeManager);
		}

		private void RegisterType<TFrom, TTo>(string name, LifetimeManager lifetimeManager)
			where TTo : TFrom
		{
			ILoggerFacade logger = this.services.Resolve<ILoggerFacade>();
			string message = String.Format("Module '{0}' register for service '{1}' type '{2}' with name '{3}' and lifetime '{4}'",
				ModuleName, typeof(TFrom), typeof(TTo), name, lifetimeManager.GetType());
			logger.Log(message, Category.Debug, Priority.None);

			// Combines the name and the lifetime in one registration, like the named singleton
			// scope registered in AspectManager.
			this.services.RegisterType<TFrom, TTo>(name, lifetimeManager);
		}

		#endregion
	}
}
