/*
 * Defines the operations a server strategy offers: running XML data through a sitemap, given as a
 * path or a loaded sitemap, synchronously or asynchronously, plus reporting its start-up mode and
 * shutting down.
 */
using System;
using System.Xml;
using DrabeTix.Runtime.Sitemap;
namespace DrabeTix.Runtime {
	public interface IServer {
		XmlDocument Run(string sitemap, XmlDocument data);
		XmlDocument Run(ISitemap sitemap, XmlDocument data);
		XmlDocument Run(string sitemap, XmlDocument data, string tag, string label);
		XmlDocument Run(ISitemap sitemap, XmlDocument data, string tag, string label);
		/// <summary>
		/// Asynchronous runs take a sitemap path only, and report completion through the callback.
		/// </summary>
		IAsyncResult Run(string sitemap, XmlDocument data, string tag, AsyncCallback callback, object state);
		IAsyncResult Run(string sitemap, XmlDocument data, string tag, string label, AsyncCallback callback, object state, TimeSpan timeout, int priority);

		StartUpMode Mode { get; }
		void Shutdown();
	}
}
