using System;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>Raised for a sitemap that cannot be read or a change that would break it.</summary>
	public class SitemapException : Exception
	{
		public SitemapException(string message)
			: base(message)
		{
		}
	}
}
