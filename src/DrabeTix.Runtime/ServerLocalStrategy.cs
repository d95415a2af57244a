/*
 * Runs sitemaps in-process through a single Processor created by the constructor. The synchronous
 * Run loads the sitemap into the processor on first use and reloads it when the filename or
 * modification id changes, caching the id between calls. Asynchronous runs are not supported.
 * Shutdown stops the processor and clears it, so Run must not be called afterwards.
 */
using System;
using System.Xml;
using Guid=System.Guid;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime {
	public class ServerLocalStrategy : IServer {
		/// <summary>
		/// Constructor with default strategy passed
		/// </summary>
		public ServerLocalStrategy(SystemConfiguration config) {
			if (config == null) throw new ArgumentNullException("config");
			this.config = config;
            // One processor is created here and reused by every call until Shutdown.
            processor = new Processor.Processor(config);
			trace.WriteFine("Processor created.");
		}

		public XmlDocument Run(string sitemap, XmlDocument data) {
			return Run(new Sitemap.Sitemap(sitemap), data, "", "");
		}

		public XmlDocument Run(ISitemap sitemap, XmlDocument data) {
			return Run(sitemap, data, "", "");
		}

		public XmlDocument Run(string sitemap, XmlDocument data, string tag, string label) {
			return Run(new Sitemap.Sitemap(sitemap), data, tag, label);
		}

		public XmlDocument Run(ISitemap sitemap, XmlDocument data, string tag, string label) {
			XmlDocument docResult;

			// On first use the processor has no sitemap, so it is always loaded.
			if (processor.Sitemap == null) {
				processor.Load(sitemap);
				currentSitemapModificationId = sitemap.CreateModificationId;
			} else {
				// For the sake of extensibility and cooperation we ask if there are sitemap changes
				string sModificationId = sitemap.CreateModificationId;

				// A reload happens when another file is passed or the same file reports a new
				// modification id.
				if (sitemap.Filename != processor.Sitemap.Filename ||
				    sModificationId != currentSitemapModificationId) {

					processor.Load(sitemap);
					currentSitemapModificationId = sModificationId;
					trace.WriteFine("Sitemap modification or new sitemap detected.");
				}
			}

			// Tag and label are accepted but not used by the local run.
			docResult = processor.run(data);
			return docResult;
		}

		public IAsyncResult Run(string sitemap, XmlDocument data, string tag, AsyncCallback callback, object state) {
			// Both asynchronous overloads always throw.
			throw new NotSupportedException("The local strategy does not support asynchronus calls.");
		}

		public IAsyncResult Run(string sitemap, XmlDocument data, string tag, string label, AsyncCallback callback, object state, TimeSpan timeout, int priority) {
			throw new NotSupportedException("The local strategy does not support asynchronus calls.");
		}

		public StartUpMode Mode { get { return StartUpMode.Local; } }

		public void Shutdown() {
			processor.Shutdown();
			// Clearing the reference means any later Run fails when it reads processor.Sitemap.
			processor = null;
		}

		private static readonly ITrace trace = TraceManager.GetTracer(typeof(ServerLocalStrategy));
		private Processor.Processor processor;
		private SystemConfiguration	config;
		private string currentSitemapModificationId = string.Empty;
	}
}
