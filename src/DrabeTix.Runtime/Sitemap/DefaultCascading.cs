/*
 * Merges the components and pipelines of one sitemap with those of a list of further sitemaps, and
 * answers lookups by name. The constructor fills both merged lists once through init, so later
 * changes to the sitemaps do not show up in them. In the lists and in the get methods, the sitemap
 * passed first takes precedence over any in the list.
 */
using System;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// Zusammenfassung für DefaultCascading.
	/// </summary>
	public class DefaultCascading : ICascadingStrategy
	{
		private ISitemap sitemap = null;
		private ISitemaps sitemaps = null;
		private IPipelineDescriptors pipes = null;
		private IComponentDescriptors comps = null;

		public DefaultCascading(ISitemap sitemap, ISitemaps sitemaps)
		{
			pipes = new PipelineDescriptors();
			comps = new ComponentDescriptors();
			this.sitemap = sitemap;
			this.sitemaps = sitemaps;

			init();
		}

		private void init()
		{
			// The own sitemap goes first because addComponent and addPipeline keep the earliest
			// entry for a name; its fields are read through a cast to the concrete Sitemap class.
			foreach (IComponentDescriptor cd in ((Sitemap)sitemap).components)
			{
				addComponent(cd);
			}
			foreach (IPipelineDescriptor pd in ((Sitemap)sitemap).pipelines)
			{
				addPipeline(pd);
			}

			if (sitemaps != null)
			{
				foreach (ISitemap s in (Sitemaps)sitemaps)
				{
					foreach (IComponentDescriptor cd in s.Components)
					{
						addComponent(cd);
					}
					foreach (IPipelineDescriptor pd in s.Pipelines)
					{	
						addPipeline(pd);
					}
				}
			}
		}

		private void addComponent(IComponentDescriptor cd)
		{
			foreach (IComponentDescriptor compd in comps)
			{
				if (compd.Name.Equals(cd.Name))
				{
					return;
				}
			}
			comps.Add(cd);
		}

		private void addPipeline(IPipelineDescriptor pd)
		{
			foreach (IPipelineDescriptor pipd in pipes)
			{
				if (pipd.Name.Equals(pd.Name))
				{
					return;
				}
			}
			pipes.Add(pd);
		}
		
		public IPipelineDescriptors Pipelines
		{
			get 
			{ 
				return this.pipes; 
			}
		}

		public IComponentDescriptors Components
		{
			get 
			{ 
				return this.comps; 
			}
		}

		/// <summary>
		/// Every sitemap in the list is searched and a later match replaces an earlier one; the own
		/// sitemap is searched last, so a match there wins. Example: if A, B and the own sitemap
		/// all define "x", the own one is returned; if only A and B do, B's is returned. Returns
		/// null when none has the name.
		/// </summary>
		public IComponentDescriptor getComponentDescriptor(string name)
		{
			IComponentDescriptor rtn = null;
			IComponentDescriptor cd = null;

			if (sitemaps != null)
			{
				foreach (Sitemap s in (Sitemaps)this.sitemaps)
				{
					cd = findComponentDescriptor(s, name);
					if (cd != null)
					{
						rtn = cd;
					}
				}
			}
			cd = findComponentDescriptor((Sitemap)this.sitemap, name);
			if (cd != null)
			{
				rtn = cd;
			}

			return rtn;
		}


		public IPipelineDescriptor getPipelineDescriptor(string name)
		{
			IPipelineDescriptor rtn = null;
			IPipelineDescriptor pd = null;

			if (sitemaps != null)
			{
				foreach (Sitemap s in (Sitemaps)this.sitemaps)
				{
					pd = findPipelineDescriptor(s, name);
					if (pd != null)
					{
						rtn = pd;
					}
				}
			}
			pd = findPipelineDescriptor((Sitemap)this.sitemap, name);
			if (pd != null)
			{
				rtn = pd;
			}
			
			return rtn;
		}

		private IComponentDescriptor findComponentDescriptor(Sitemap s, string name)
		{
			foreach (IComponentDescriptor cd in (ComponentDescriptors)s.Components)
			{
				if (cd.Name.Equals(name))
				{
					return cd;
				}
			}
			return null;
		}
		
		private IPipelineDescriptor findPipelineDescriptor(Sitemap s, string name)
		{
			foreach (IPipelineDescriptor cd in (PipelineDescriptors)s.Pipelines)
			{
				if (cd.Name.Equals(name))
				{
					return cd;
				}
			}
			return null;
		}
	}
}
