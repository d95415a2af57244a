using System;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime.Processor
{
	/// <summary>
	/// The cache of one run: a folder "&lt;cache folder&gt;/&lt;sitemap name&gt;/&lt;id&gt;" below the cache
	/// folder of the system configuration, kept or cleared by its size and lifetime.
	/// </summary>
	public class Cache : CacheBase
	{
		public Cache(SystemConfiguration systemConfiguration, ISitemap sitemap, string id)
			: base(systemConfiguration.GetDefaultCacheFolder(), systemConfiguration.CacheSize,
				systemConfiguration.CacheLifetime, sitemap.Name, id)
		{
		}
	}
}
