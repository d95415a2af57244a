/*
 * Runs sitemaps remotely by passing work to a Load Manager reached through .NET Remoting. The
 * constructor gets a proxy to the manager and, if the manager does not answer, tries to start its
 * Windows service. Each Run compares the sitemap's profile name and modification id with values
 * cached from the previous call. When they differ, configureLoadmanager registers an operation
 * type named "Sitemap_" plus the sitemap name, holding the sitemap path, its last-write ticks, the
 * serialized configuration and a timeout. The run then builds a RuntimeProxy for that profile and
 * invokes "work" with a hashtable whose "data" entry holds the input XML text.
 */
using System.IO;
using System.Runtime.Remoting;
using System.ServiceProcess;
using System.Xml;
using DrabeTix.Cluster;
using DrabeTix.Diagnostics;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Sitemap;
using Guid=System.Guid;
using System;
using System.Collections;
using Microsoft.Win32;
namespace DrabeTix.Runtime {
	public class ServerClusterStrategy : IServer {
		// Constructor with default strategy passed
		public ServerClusterStrategy(SystemConfiguration config) {
			if (config == null) throw new ArgumentNullException("config");
			this.config = config;

			// A TCP channel is registered before the remote object is requested, because the proxy
			// returned by GetObject needs a registered channel to talk over.
			TrustedChannels.RegisterTcpChannel(0);
			trace.WriteFine("TCP channel initialized");

			trace.WriteFine("Start connection with DrabeTix Load Manager");
			try {
				// GetObject only builds a proxy without contacting the server, so reading Version
				// forces a round trip, and an unreachable manager throws here.
				lm = (IApplication) System.Activator.GetObject(typeof(IApplication), config.MasterLoadManagerURL);
				string s = lm.Version;
			} catch (Exception e) {
				// The error is not rethrown, so the constructor still completes and later calls go
				// through the same proxy.
				trace.WriteInfo("Cannot connect to the Load Manager. Trying to start Load Manager service.", e);

				try {
					Uri loadManagerUri;
					// The URL is parsed only to get the host on which the service is looked up.
					try { loadManagerUri = new Uri(config.MasterLoadManagerURL); }
					catch (Exception ex) { throw new SystemException(string.Format("Load Manager URL '{0}' is invalid.", config.MasterLoadManagerURL), ex); }

					trace.WriteFine(string.Format("Starting Load Manager on host {0}.", loadManagerUri.Host));

					ServiceController svcCtrlr;
					try { svcCtrlr = new ServiceController("DrabeTix Load Manager", loadManagerUri.Host); }
					catch (Exception ex) { throw new SystemException("Starting Load Manager service failed, cannot get service controller.", ex); }

					if (svcCtrlr == null)
						throw new SystemException("Starting Load Manager service failed, cannot get service controller.");

					// A start is requested only when the service is Stopped, and the code does not
					// wait for it to reach Running.
					try {if( svcCtrlr.Status == ServiceControllerStatus.Stopped ) svcCtrlr.Start();}
					catch (Exception ex) { throw new SystemException("Load Manager service is not running, cannot start Load Manager automatically.", ex); }
				} catch (Exception ex2) {
					// Every failure of the start attempt ends here as a warning, so the
					// constructor never throws from this block.
					trace.WriteWarning(ex2.Message, ex2);
				}
			}
			trace.WriteFine("Connection with DrabeTix Load Manager initialized");
		}

		public XmlDocument Run(string sitemap, XmlDocument data) {
			// A new Sitemap is built from the path on every call, and tag and label are passed as
			// empty strings.
			return Run(new Sitemap.Sitemap(sitemap), data, string.Empty, string.Empty);
		}

		public XmlDocument Run(ISitemap sitemap, XmlDocument data) {
			return Run(sitemap, data, string.Empty, string.Empty);
		}

		public XmlDocument Run(string sitemap, XmlDocument data, string tag, string label) {
			return Run(new Sitemap.Sitemap(sitemap), data, tag, label);
		}

		public XmlDocument Run(ISitemap sitemap, XmlDocument data, string tag, string label) {
			if(createLoadManagerModule("DrabeTix.Runtime.RuntimeProcessorModule", "DrabeTix.Runtime.dll", lm)) 
				trace.WriteFine("ClusterNode for Processor created.");

			//For the sake of extensibility and cooperation we ask if there are sitemap changes
			string sName = "Sitemap_" + sitemap.Name;
			string sModificationId = sitemap.CreateModificationId;

			// On the first call currentProfileName is empty, so a sitemap named Orders gives
			// "Sitemap_Orders" and the profile is always configured. After that, only a new name
			// or a changed modification id reconfigures it.
			if(currentProfileName != sName || sModificationId != currentSitemapModificationId) {
				// This throws a SystemException if the file is missing or the manager cannot be
				// reached, and the cached name and id are updated only after it returns.
				configureLoadmanager(sName, sitemap.Filename, lm);
				currentProfileName = sName;
				currentSitemapModificationId = sModificationId;

				trace.WriteFine("Sitemap modification or new sitemap detected.");
			}

			// Synchronous calls use a zero timeout and priority 0, and take the retry count from
			// the configuration.
			OperationProxy proxy =  new RuntimeProxy(lm, config.ClientId, sName, tag, label, TimeSpan.Zero, 0, config.Retries);

			System.Collections.Hashtable myParam = new System.Collections.Hashtable();

			// Script-RuntimeProcessorModule
			myParam["data"] = data.OuterXml;

			// invoke sync call
			string sXml = (string)proxy.Invoke("work", new object[] {myParam});

			// If the returned text cannot be loaded as XML, the error is traced and the method
			// returns null instead of throwing, so callers must handle null.
			try {
				XmlDocument docOut = new XmlDocument();
				docOut.LoadXml(sXml);
				return docOut;
			}
			catch (Exception ex) {
				trace.WriteError(ex);
			}

			return null;
		}

		/// <summary>
		/// Unlike the synchronous path, this path keeps the Sitemap object in currentSitemap so it
		/// is not reloaded from disk on every call.
		/// </summary>
		public IAsyncResult Run(string sitemap, XmlDocument data, string tag, string label, AsyncCallback callback, object state, TimeSpan timeout, int priority) {
			trace.WriteFine("Server.ClusterStrategy.Run begin");
			bool bReconfigure = false;

			//Is this the first call ? We save a portion of time if the last sitemap is the same.
			if(currentSitemap == null || System.IO.Path.Combine(currentSitemap.BasePath, currentSitemap.Name + ".sitemap") != sitemap) {
				currentSitemap = new Sitemap.Sitemap(sitemap);
				currentSitemapModificationId = currentSitemap.CreateModificationId;
				bReconfigure = true;
			}

			//For the sake of extensibility and cooperation we ask if there are sitemap changes
			string sCustomModificationId = currentSitemap.CreateModificationId;
			trace.WriteFine(string.Format("Sitemap modification: current={0}, new={1}", currentSitemapModificationId, sCustomModificationId));
			if(currentSitemapModificationId != sCustomModificationId) {
				currentSitemap = new Sitemap.Sitemap(sitemap);
				currentSitemapModificationId = currentSitemap.CreateModificationId;
				bReconfigure = true;
			}

			//For the sake of extensibility and cooperation we ask if there are sitemap changes
			string sCustomName = "Sitemap_" + currentSitemap.Name;
			trace.WriteFine(string.Format("Sitemap profile name: current={0}, new={1}", currentProfileName, sCustomName));
			// The name can differ even when the path matches, for example when the cached name
			// came from the synchronous path.
			if(currentProfileName != sCustomName) {
				bReconfigure = true;
			}

			if(bReconfigure) {
				if(createLoadManagerModule("DrabeTix.Runtime.RuntimeProcessorModule", "DrabeTix.Runtime.dll", lm))
					trace.WriteFine("ClusterNode for Processor created.");

				// The path argument, not currentSitemap.Filename, is registered as the profile's
				// sitemap.
				configureLoadmanager(sCustomName, sitemap, lm);
				currentProfileName = sCustomName;
				currentSitemapModificationId = sCustomModificationId;
				trace.WriteFine("Sitemap modification or new sitemap detected.");
			}

			trace.WriteFine("Server.ClusterStrategy.Run RuntimeProxy begin");

			// Here the caller's timeout and priority are passed through, unlike the synchronous
			// path.
			OperationProxy proxy = new RuntimeProxy(lm, config.ClientId, sCustomName, tag, label, timeout, priority, config.Retries);

			trace.WriteFine("Server.ClusterStrategy.Run RuntimeProxy end");

			System.Collections.Hashtable myParam = new System.Collections.Hashtable();

			// Script-RuntimeProcessorModule
			myParam["data"] = data.OuterXml;

			// The result is not parsed here, and completion is reported through the callback and
			// state.
			return proxy.BeginInvoke("work", new object[] {myParam}, callback, state);
		}

		public IAsyncResult Run(string sitemap, System.Xml.XmlDocument data, string tag, AsyncCallback callback, object state) {
			// This forwards with an empty label, a zero timeout and priority 0.
			return Run(sitemap, data, tag, string.Empty, callback, state, TimeSpan.Zero, 0);
		}

		public StartUpMode Mode { get { return StartUpMode.Remote; } }

		public void Shutdown() {
			// Cancellation happens only when the configuration asks for it, and otherwise Shutdown
			// does nothing.
			if (config.CancelOperationsOnShutdown) {
				try {
					// Only operations whose clientID matches this client's configured ClientId are
					// selected.
					IOperation[] operations = lm.SelectOperations(string.Format("clientID={0}", config.ClientId));
					foreach (IOperation o in operations) {
						// Operations labelled "ErrorPipeLineOnTimout" are left running. Each
						// cancel failure is swallowed so the remaining operations are still
						// cancelled.
						try { if (o.Properties.Label != "ErrorPipeLineOnTimout") o.Cancel(); } catch { }
					}
				} catch (Exception e) {
					// A failed selection is only logged, so Shutdown does not throw from here.
					trace.WriteWarning(e);
				}
			}
		}

		/// <summary>
		/// Configure module profile used in the managed environment depending on configuration.
		/// </summary>
		private bool configureLoadmanager(string sProfileName, string sProject, IApplication loadManager) {
			// The sitemap file must exist before a profile can be built from it.
			if(!File.Exists(sProject))
				throw new SystemException("Cannot find Sitemap. File=" + sProject);

			try {
				// Clientproxy is used for execution, now we have to configure
				// the module type in the Cluster Module Manager
				TrustedChannels.RegisterTcpChannel(0);

				OperationType type = null;
				try {
					// Any failure to fetch the existing type is reported as the manager being
					// unreachable, and the outer catch wraps it again.
					type = ((ICreateOperation)loadManager).GetOperationType(sProfileName);
				}
				catch (Exception ex) {
					throw new SystemException("Cannot connect to the Load Manager. Please start the Load Manager Service.", ex);
				}

				int currTimeout = 0;
				if(type!=null) {
					TimeSpan timeoutTimespan = type.Timeout;
					currTimeout = (int)timeoutTimespan.TotalSeconds;
				}

				// type description is used for hash
				if(type!=null && type.InitString==sProject) {
					// check for file modifications...
					string sLastModify = type.Description;
					// An existing profile for the same path is kept, and false is returned, only
					// if its Description ticks equal the file's current last-write ticks and three
					// configuration values match. Any parse or configuration error here falls
					// through to re-registration.
					try {
						System.DateTime m1 = new System.DateTime(long.Parse(sLastModify));
						System.DateTime m2 = File.GetLastWriteTime(sProject);

						// Sitemap not changed
						if(m2.Equals(m1)) {

							// Check if SystemConfiguration has changed...
							ObjectConfigurator configurator = new ObjectConfigurator();
							SystemConfiguration dbgCfg = new SystemConfiguration();

							// The configuration stored in the profile is rebuilt into a fresh
							// object so it can be compared field by field.
							configurator.Configure(dbgCfg, (string)type.SystemXml);

							// Only CacheSize, ProcessorModuleTimeout and Retries are compared, so
							// a change to any other setting leaves the old profile in place.
							if(dbgCfg.CacheSize == config.CacheSize &&
							   dbgCfg.ProcessorModuleTimeout == config.ProcessorModuleTimeout &&
							   dbgCfg.Retries == config.Retries)
                                return false;
						}
					}
					catch (Exception){}
				}

				// A new type is built when no profile exists, its path differs, the file changed,
				// or one of the three settings differs.
				OperationType newType = new OperationType();
				newType.Name = sProfileName;
				newType.ServiceType = "DrabeTix.Runtime.RuntimeProcessorModule";

				// The last-write time is stored as ticks so the check above can parse it back with
				// long.Parse and compare exact times.
				newType.Description = File.GetLastWriteTime(sProject).Ticks.ToString();	// it's used as a hash for file modifications
				newType.InitString = sProject;

				ObjectConfigurator cfg = new ObjectConfigurator();
				// The whole configuration is serialized into the profile so that later calls can
				// compare against it.
				newType.SystemXml = cfg.Serialize(config);

				// The file is loaded again here to read its components and timeout.
				Sitemap.Sitemap sitemap = new Sitemap.Sitemap(sProject);

				// Only the first ExtractionTransformer whose RunInProcess parameter parses as true
				// sets ClaimProcessor, and break stops the search there.
				foreach (IComponentDescriptor comp in sitemap.Components) {
					if (comp.Src == "DrabeTix.Modules.Transformers.ExtractionTransformer") {
						try {
							// A missing or unparsable parameter throws, and the empty catch skips
							// that component and goes on to the next one.
							string blocking = comp.Parameters["RunInProcess"].String;
							if (blocking != null && System.Boolean.Parse(blocking)) {
								object data = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\AlraVia\Capture Document Reader", "ClaimProcessor", null);
								// A missing registry value gives true and any nonzero integer
								// gives true, so only a stored 0 gives false.
								newType.ClaimProcessor = (data == null || (int)data != 0);
								break;
							}
						}
						catch { }
					}
				}

				// A sitemap timeout that differs from the default wins. For example, a sitemap
				// timeout of 300 gives 300 seconds, and otherwise the configured module timeout is
				// used.
				if (Sitemap.Sitemap.DefaultTimeout != sitemap.Timeout) {
					newType.Timeout = TimeSpan.FromSeconds(sitemap.Timeout);
					trace.WriteFine(string.Format("Using sitemap timeout of {0}.", sitemap.Timeout));
				}
				else {
					newType.Timeout = TimeSpan.FromSeconds(config.ProcessorModuleTimeout);
					trace.WriteFine(string.Format("Using system configuration timeout of {0}.", config.ProcessorModuleTimeout));
				}

				((ICreateOperation)loadManager).SetOperationType(newType.Name, newType);
			}
			catch(Exception ex) {
				// Every failure, including the missing-connection error above, is wrapped in this
				// one exception.
				throw new SystemException("Cannot create Load Manager profile.", ex);
			}
			// True means the profile was registered again.
			return true;
		}

		private bool createLoadManagerModule(string src, string assembly, IApplication loadManager) {
			return false;
		}

		private static readonly ITrace trace = TraceManager.GetTracer(typeof(ServerClusterStrategy));

		private IApplication		lm;
		private SystemConfiguration	config;
		/// <summary>
		/// Both values start empty so that the first call never matches them and always configures
		/// a profile.
		/// </summary>
		private string currentProfileName = string.Empty;
		private Sitemap.Sitemap currentSitemap;
		private string currentSitemapModificationId = string.Empty;
	}
}
