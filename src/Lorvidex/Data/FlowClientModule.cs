/*
 * Logs its own lifecycle: construction, Startup and Terminate each write one debug message naming
 * the runtime type, and construction also runs DataProviderAuditing.Init.
 */
using System;

using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;

using Lorvidex.Services;
using AliasIntPtr = System.IntPtr;
using AliasLogger = Microsoft.Practices.Composite.Logging;

namespace Lorvidex.Data
{
	public class FlowClientModule : IClientModule
	{
		private readonly ILoggerFacade      logger;
		private readonly IRoleService roleService;
        private readonly IUnityContainer services;
		/// <summary>
		/// The concrete RoleService argument is kept through its IRoleService interface.
		/// </summary>
		public FlowClientModule( ILoggerFacade logger, IUnityContainer services, RoleService roleService, DalmeVia.Common.ProjectManager projectManager)
		{
			this.logger             = logger;
			this.roleService        = roleService;
            this.services           = services;

			// GetType returns the runtime type, so a derived module logs its own name.
			this.logger.Log( string.Format( "{0} created.", this.GetType() ), AliasLogger.Category.Debug, AliasLogger.Priority.None );
         
            // Init runs on every construction, after the creation message is logged.
            DataProviderAuditing.Init();
		}

		/// <summary>The method calls by the infrastructure.</summary>
		public void Startup()
		{
			this.logger.Log( string.Format( "{0} started.", this.GetType() ), AliasLogger.Category.Debug, AliasLogger.Priority.None );
		}

	    public void Terminate()
	    {
            this.logger.Log( string.Format( "{0} terminated.", this.GetType() ), AliasLogger.Category.Debug, AliasLogger.Priority.None );
	    }
	}
}
