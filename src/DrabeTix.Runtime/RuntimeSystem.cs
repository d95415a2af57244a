/*
 * Client-side entry point that runs sitemaps either in-process or through a remote load manager.
 * The constructor sets up tracing, creates a local Processor only in Local mode, and connects to
 * the load manager at MasterLoadManagerURL, trying to start its Windows service if that fails. In
 * Remote mode, each call maps the sitemap to a profile named "Sitemap_" plus a name. It writes
 * that profile to the load manager when the profile is new or the sitemap file changed, and sends
 * the data as an XML string through a RuntimeProxy. Shutdown cancels this client's operations and
 * stops the local processor.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.ServiceProcess;

using DrabeTix.Collections;
using DrabeTix.Cluster;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;

using TraceListener = DrabeTix.Diagnostics.Tracing.TraceListener;
using TraceLevel = DrabeTix.Diagnostics.Tracing.TraceLevel;

namespace DrabeTix.Runtime
{
	public class RuntimeSystem: MarshalByRefObject
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(RuntimeSystem));

		private SystemConfiguration mConfig;
		private IApplication lm;
		private Processor.Processor processor;
		/// <summary>
		/// Profile most recently configured by this instance; a matching name skips
		/// configureLoadmanager on later workAsync calls.
		/// </summary>
		private string currentProfileName = "";

		public RuntimeSystem(SystemConfiguration config)
		{
			if (config == null)
			{
				throw new ArgumentNullException("config");
			}			
			this.mConfig = (SystemConfiguration)config.Clone();


			// Initialize Tracesystem:
				string tracePath = Path.Combine(TraceManager.RootPath, "DrabeTixRuntime.traceconfig");
				TraceConfigurator.ConfigureAndWatch(new FileInfo(tracePath));
				// The flag turns true when the root tracer already has a FileTraceListener. Only
				// if none is found are the defaults below added: Fine level for the
				// DrabeTix.Runtime and DrabeTix.Modules tracers, plus a rolling file listener.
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

					// For an executable named Host.exe, the log file is Host.log in the DrabeTix
					// Professional folder under TraceManager.RootPath.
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

			trace.WriteFine("Register channel");
			TrustedChannels.RegisterTcpChannel(0);
			
			// Only Local mode owns a processor. In remote mode the processor field stays null and
			// work goes through the load manager.
			if (mConfig.StartUpMode == StartUpMode.Local)
			{
				trace.WriteFine("Running in embedded mode.");
				this.processor = new Processor.Processor(mConfig);
				trace.WriteFine("Processor created.");
			}
			else
			{
				trace.WriteFine("Running in remote mode.");
			}

			trace.WriteFine("Connection Load Manager");
			try
			{
				// Activator.GetObject only builds a proxy without contacting the server, so
				// reading Version is what actually tests the connection.
				lm = (IApplication)Activator.GetObject(
					typeof(IApplication),mConfig.MasterLoadManagerURL);
				string lmVersion = lm.Version;
			}
			catch(Exception ex)
			{
				// From here on, every failure is logged as a warning and the constructor still
				// completes.
				trace.WriteInfo("Cannot connect to the Load Manager. Trying to start Load Manager service.", ex);
				try
				{
					Uri lmUri;
					try
					{
						lmUri = new Uri(mConfig.MasterLoadManagerURL);
					}
					catch(Exception ex2)
					{
						throw new SystemException(string.Format("Load Manager URL '{0}' is invalid.", mConfig.MasterLoadManagerURL), ex2);

					}

					trace.WriteFine(string.Format("Starting Load Manager on host {0}.", lmUri.Host));

					ServiceController sc;

					try
					{
						// The service is looked up on the host part of the load manager URL. It is
						// started only if it reports Stopped; a service that is starting or
						// already running is left alone.
						sc = new ServiceController("DrabeTix Load Manager", lmUri.Host);
					}
					catch(Exception ex3)
					{
						throw new SystemException("Starting Load Manager service failed, cannot get service controller.", ex3);

					}

					if (sc == null)
					{
						throw new SystemException("Starting Load Manager service failed, cannot get service controller.");
					}

					try
					{
						if (sc.Status == ServiceControllerStatus.Stopped)
						{
							sc.Start();
						}
					}
					catch(Exception ex4)
					{
						throw new SystemException("Load Manager service is not running, cannot start Load Manager automatically.", ex4);

					}

				}
				catch(Exception ex5)
				{
					trace.WriteWarning(ex5.Message, ex5);
				}
			}

			trace.WriteFine("RuntimeSystem ready.");
		}

		public StartUpMode Mode
		{
			get { return this.mConfig.StartUpMode; }
		}
		
		/// <summary>
		/// Shutdown the who thing.
		/// </summary>
		public void Shutdown()
		{
			try
			{
				// Cancels each operation the load manager lists for this client id, except those
				// labelled ErrorPipeLineOnTimout, so timeout error reports still run. A failure to
				// cancel one operation is ignored and the rest are still tried.
				IOperation[] oplist = lm.SelectOperations(string.Format("clientID={0}", mConfig.ClientId));
				foreach (IOperation io in oplist)
				{
					try
					{
						//HACK: Be carefull about this, 'ErrorPipeLineOnTimout' works with this hack..
						if (io.Properties.Label != "ErrorPipeLineOnTimout")
						{
							io.Cancel();
						}
					}
					catch
					{
					}
				}
			}
			catch(Exception ex)
			{
				trace.WriteWarning(ex);
			}

			if (this.processor != null)
			{
				this.processor.Shutdown();
			}
			this.lm = null;
		}

		/// <param name="sitemap">Specify the sitemap.</param>
		/// <param name="data">The data.</param>
		/// <param name="tag">User specific tag.</param>
		/// <param name="label">User specific string to distinguish operations.</param>
		public IAsyncResult workAsync(string sitemap, XmlDocument data, string tag, string label, AsyncCallback callback, object state, TimeSpan timeout, int priority)
		{
			// A path such as C:\maps\orders.sitemap gives the profile name Sitemap_orders.
			string operationType = "Sitemap_" + Path.GetFileNameWithoutExtension(sitemap);

			if (this.currentProfileName != operationType)
			{
				if (createLoadManagerModule("DrabeTix.Runtime.RuntimeProcessorModule", "DrabeTix.Runtime.dll", this.lm))
				{
					trace.WriteFine("ClusterNode for Processor created.");
				}
				configureLoadmanager(operationType, sitemap, this.lm);
				this.currentProfileName = operationType;
			}
			
			// A RuntimeProxy is used rather than a plain OperationProxy, so a timeout on this
			// operation triggers the error pipeline.
			OperationProxy p = new RuntimeProxy(this.lm, this.mConfig.ClientId, operationType, tag, label, timeout, priority, this.mConfig.Retries);

			Hashtable inParameters = new Hashtable();
			inParameters["data"] = data.OuterXml;

			return p.BeginInvoke("work", new object[] {inParameters}, callback, state);
		}
		
		public XmlDocument workSync(ISitemap sitemap, XmlDocument data, string tag, string label)
		{
			if (this.mConfig.StartUpMode == StartUpMode.Local)
			{
				// The sitemap is reloaded only when none is loaded or its file name differs, so
				// repeated calls with the same sitemap reuse the loaded one.
				if (this.processor.Sitemap == null)
				{
					this.processor.Load(sitemap);
				}
				else if (sitemap.Filename != this.processor.Sitemap.Filename)
				{
					this.processor.Load(sitemap);
				}
				XmlDocument r = this.processor.run(data);
				return r;
			}
			else if (this.mConfig.StartUpMode == StartUpMode.Remote)
			{
				// The profile name comes from sitemap.Name, while the file path is what the
				// profile stores as InitString.
				string operationType = "Sitemap_" + sitemap.Name;

				if (createLoadManagerModule("DrabeTix.Runtime.RuntimeProcessorModule", "DrabeTix.Runtime.dll", this.lm))
				{
					trace.WriteFine("ClusterNode for Processor created.");
				}

				if (this.currentProfileName != operationType)
				{
					configureLoadmanager(operationType, sitemap.Filename, this.lm);
					currentProfileName = operationType;
				}
			
				// A timeout raised by Invoke reaches the caller only after RuntimeProxy has posted
				// it to the error pipeline.
				OperationProxy p = new RuntimeProxy(this.lm, this.mConfig.ClientId, operationType, tag, label, TimeSpan.Zero, 0, this.mConfig.Retries);

				Hashtable inParameters = new Hashtable();
				inParameters["data"] = data.OuterXml;

				string outData = (string)p.Invoke("work", new object[] {inParameters});

				// Output that does not parse as XML is logged, and the method then returns null
				// instead of throwing.
				try
				{
					XmlDocument xmlout = new XmlDocument();
					xmlout.LoadXml(outData);
					return xmlout;
				}
				catch(Exception ex)
				{
					trace.WriteError(ex);
				}
			}
			else
			{
				throw new SystemException("Unkown StartUpMode.");
			}
			return null;
		}

		public XmlDocument workSync(string sitemap, XmlDocument data, string tag, string label)
		{
			return workSync(new Sitemap.Sitemap(sitemap), data, tag, label);
		}
				
		/// <summary>
		/// When your cluster sitemap changes over time you should create new Load Manager profiles, 
		/// because the Load Manager profile is what defines which sitemap is used to process data at cluster mode.
		/// Configures the Load Managers profile.
		/// </summary>
		private bool configureLoadmanager(string sProfileName, string sProject, IApplication loadManager)
		{
			if (!File.Exists(sProject))
			{
				throw new SystemException("Cannot find Sitemap. File=" + sProject);
			}

			try
			{
				TrustedChannels.RegisterTcpChannel(0);
				OperationType operationType = null;

				try
				{
					operationType = loadManager.GetOperationType(sProfileName);
				}
				catch(Exception ex)
				{
					throw new SystemException("Cannot connect to the Load Manager. Please start the Load Manager Service.", ex);
				}

				int timeout = 0;

				if (operationType != null)
				{
					TimeSpan ts = operationType.Timeout;
					timeout = (int)ts.TotalSeconds;

					if (operationType.InitString == sProject)
					{
						string s = operationType.Description;

						try
						{
							DateTime olddtref = new DateTime(long.Parse(s));
							DateTime newdtref = File.GetLastWriteTime(sProject);


							if (newdtref.Equals(olddtref))
							{
								// Everything should be set - no changes required.
								return false;
							}
						}
						catch (Exception)
						{
						}
					}
				}

				operationType = new OperationType();
				operationType.Name = sProfileName;
				operationType.ServiceType = "DrabeTix.Runtime.RuntimeProcessorModule";
				// The last-write time in ticks is what the next call compares against to decide
				// whether the sitemap file changed.
				operationType.Description = File.GetLastWriteTime(sProject).Ticks.ToString();
				operationType.InitString = sProject;
				ObjectConfigurator configurator = new ObjectConfigurator();
				operationType.SystemXml = configurator.Serialize(mConfig);

				Sitemap.Sitemap sm = new Sitemap.Sitemap(sProject);
				// A sitemap that sets its own timeout overrides the system configuration's
				// ProcessorModuleTimeout. Both values are seconds, so a sitemap timeout of 30
				// becomes a 30-second operation timeout.
				if (Sitemap.Sitemap.DefaultTimeout != sm.Timeout)
				{
					operationType.Timeout = TimeSpan.FromSeconds(sm.Timeout);
					trace.WriteFine(string.Format("Using sitemap timeout of {0}.", sm.Timeout));
				}
				else
				{
					operationType.Timeout = TimeSpan.FromSeconds(mConfig.ProcessorModuleTimeout);
					trace.WriteFine(string.Format("Using system configuration timeout of {0}.", mConfig.ProcessorModuleTimeout));
				}
				loadManager.SetOperationType(operationType.Name, operationType);
			}
			catch(Exception ex)
			{
				// Every failure after the file check, including the connection error above,
				// reaches callers wrapped once more in this exception.
				throw new SystemException("Cannot create Load Manager profile.", ex);
			}

			return true;
		}

		private bool createLoadManagerModule(string src, string assembly, IApplication loadManager)
		{
			return false;
		}
	}
}
