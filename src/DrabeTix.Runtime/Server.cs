/*
 * Facade that picks one execution strategy from the configuration's StartUpMode and forwards every
 * Run overload to it. Local mode builds a ServerLocalStrategy; any other mode builds a
 * ServerClusterStrategy, so exactly one of the two fields is set after construction. The
 * constructor also sets up default file tracing when no file listener is configured. Shutdown,
 * which the finalizer also calls, stops whichever strategy exists and clears both fields.
 */
using System;
using System.Xml;
using System.IO;
using System.Diagnostics;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Sitemap;

using TraceListener = DrabeTix.Diagnostics.Tracing.TraceListener;
using TraceLevel = DrabeTix.Diagnostics.Tracing.TraceLevel;

namespace DrabeTix.Runtime
{
	public class Server : IServer
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(Server));

		private SystemConfiguration config;
		private IServer serverLocalStrategy = null;
		private IServer serverClusterStrategy = null;

		/// <summary>
		/// Delegates to the main constructor with a SystemConfiguration built by its parameterless
		/// constructor.
		/// </summary>
		public Server() : this(new SystemConfiguration())
		{}

		public Server(StartUpMode startUpMode) : this(new SystemConfiguration(startUpMode))
		{}

		public Server(StartUpMode startUpMode, string clientID) : this(new SystemConfiguration(startUpMode, clientID))
		{}
		
		public Server(SystemConfiguration config)
		{
			if (config == null)
			{
				throw new ArgumentNullException("config");
			}			
			this.config = (SystemConfiguration)config.Clone();


			// Initialize Tracesystem:
				string tracePath = Path.Combine(TraceManager.RootPath, "DrabeTixRuntime.traceconfig");
				TraceConfigurator.ConfigureAndWatch(new FileInfo(tracePath));
				// Turns true when the root tracer already has a FileTraceListener. The defaults
				// below are added only if none exists: DrabeTix.Runtime and DrabeTix.Modules are
				// traced at Fine into a rolling log named after the running executable.
				bool noFileListenerDefined = false;
				foreach (TraceListener l in (TraceManager.RootTracer as Tracer).Listeners)
				{
					if (l is FileTraceListener)
					{
						noFileListenerDefined = true;
					}
				}
				
				if (!noFileListenerDefined)
				{
					// Create a default configuration which traces infos for the server components to a local file
					Tracer tr;

					tr = TraceManager.GetTracer("DrabeTix.Runtime") as Tracer;
					tr.Level = TraceLevel.Fine;

					tr = TraceManager.GetTracer("DrabeTix.Modules") as Tracer;
					tr.Level = TraceLevel.Fine;

					// Add the traces to a local file
					Tracer tracer = TraceManager.RootTracer as Tracer;

					string path = System.IO.Path.Combine(
						TraceManager.RootPath, 
						string.Format("DrabeTix Professional\\{0}.log", Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName))
						);

					RollingFileTraceListener rftl = new RollingFileTraceListener();
					rftl.Name = "file";
					rftl.File = path;
					rftl.ActivateOptions();
					tracer.Listeners.Add(rftl);
				}

			// The mode is fixed at construction; every Run below tests the same StartUpMode and
			// uses the strategy built here.
			if (this.config.StartUpMode == StartUpMode.Local)
			{
				trace.WriteFine("Loading ServerLocalStrategy");
				this.serverLocalStrategy = new ServerLocalStrategy(this.config);
			}
			else
			{
				trace.WriteFine("Loading ServerClusterStrategy");
				this.serverClusterStrategy = new ServerClusterStrategy(this.config);
			}

			trace.WriteFine("Strategy initialized");
			trace.WriteFine("Server ready (Mode=" + this.config.StartUpMode.ToString() + ", Id=" + this.config.ClientId + ").");
		}

		/// <summary>
		/// Runs Shutdown on the finalizer thread, so an instance that was never shut down
		/// explicitly still stops its strategy when it is collected.
		/// </summary>
		~Server()
		{
			Shutdown();
		}

		/// <summary>
		/// The asynchronous overloads return the strategy's IAsyncResult unchanged, and pass the
		/// callback, state, timeout and priority straight through.
		/// </summary>
		public IAsyncResult Run(string sitemap, XmlDocument data, string tag, AsyncCallback callback, object state)
		{
			if (this.config.StartUpMode == StartUpMode.Local)
			{
				return this.serverLocalStrategy.Run(sitemap, data, tag, callback, state);
			}
			return this.serverClusterStrategy.Run(sitemap, data, tag, callback, state);
		}

		public IAsyncResult Run(string sitemap, XmlDocument data, string tag, string label, AsyncCallback callback, object state, TimeSpan timeout, int priority)
		{
			if (this.config.StartUpMode == StartUpMode.Local)
			{
				return this.serverLocalStrategy.Run(sitemap, data, tag, label, callback, state, timeout, priority);
			}
			return this.serverClusterStrategy.Run(sitemap, data, tag, label, callback, state, timeout, priority);
		}

		/// <summary>
		/// The synchronous overloads return the strategy's XmlDocument directly.
		/// </summary>
		public XmlDocument Run(string sitemap, XmlDocument data)
		{
			if (this.config.StartUpMode == StartUpMode.Local)
			{
				return this.serverLocalStrategy.Run(sitemap, data);
			}
			return this.serverClusterStrategy.Run(sitemap, data);
		}
		public XmlDocument Run(ISitemap sitemap, XmlDocument data)
		{
			if (this.config.StartUpMode == StartUpMode.Local)
			{
				return this.serverLocalStrategy.Run(sitemap, data);
			}
			return this.serverClusterStrategy.Run(sitemap, data);
		}

		public XmlDocument Run(string sitemap, XmlDocument data, string tag, string label)
		{
			if (this.config.StartUpMode == StartUpMode.Local)
			{
				return this.serverLocalStrategy.Run(sitemap, data, tag, label);
			}
			return this.serverClusterStrategy.Run(sitemap, data, tag, label);
		}

		public XmlDocument Run(ISitemap sitemap, XmlDocument data, string tag, string label)
		{
			if (this.config.StartUpMode == StartUpMode.Local)
			{
				return this.serverLocalStrategy.Run(sitemap, data, tag, label);
			}
			return this.serverClusterStrategy.Run(sitemap, data, tag, label);
		}
	
		public void Shutdown()
		{
			trace.WriteFine("Shutdown ServerClusterStrategy");
			// The cluster strategy is stopped before the local one, and at most one of them is
			// non-null. Both fields are null after this call, so a second Shutdown only writes the
			// trace lines.
			if (this.serverClusterStrategy != null) this.serverClusterStrategy.Shutdown();
			trace.WriteFine("Shutdown ServerLocalStrategy");
			if (this.serverLocalStrategy != null) this.serverLocalStrategy.Shutdown();
			this.serverLocalStrategy = null;
			this.serverClusterStrategy = null;
			trace.WriteFine("Server down.");
		}

		public StartUpMode Mode
		{ 
			get { return this.config.StartUpMode; }
		}
		
	}

}
