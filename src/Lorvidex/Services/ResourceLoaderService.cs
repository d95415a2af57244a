/*
 * Merges a XAML resource dictionary, embedded in a given assembly, into the running application's
 * resources, building the pack URI from the assembly name and a relative path.
 */
using System;
using System.Windows;

using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;
using System.Reflection;

namespace Lorvidex.Services
{
	public class ResourceLoaderService : IResourceLoaderService
	{
		private readonly ILoggerFacade logger;
		private readonly IUnityContainer services;

		public ResourceLoaderService(IUnityContainer services)
		{
			this.services  = services;
			this.logger = services.Resolve<ILoggerFacade>();
		}

		void IResourceLoaderService.LoadApplicationResourceDictionary(string localPath, Assembly assembly)
		{
			if (String.IsNullOrEmpty(localPath))
			{
				throw new ArgumentException("localPath");
			}

			if (assembly == null)
			{
				throw new ArgumentException("assembly");
			}

			AssemblyName assemblyName = assembly.GetName();
			string path = String.Format("pack://application:,,,/{0};Component/{1}", assemblyName.Name, localPath);

			var logger = this.services.Resolve<ILoggerFacade>();
			logger.Log(String.Format("Loading application resource dictionary: {0}", path), Category.Debug, Priority.None);

			ResourceDictionary themeDictionary = new ResourceDictionary
			{
				Source = new Uri(path)
			};

			Application.Current.Resources.MergedDictionaries.Add(themeDictionary);
		}
	}
}
