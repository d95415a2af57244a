/*
 * Hosts a sitemap processor on a cluster node and offers a client-side proxy that reacts to
 * timeouts. RuntimeProcessorModule moves Init, Close and work onto the cluster node's own thread.
 * Init builds a Processor from the system XML and sitemap path that the OperationType carries, and
 * work feeds XML strings through that processor. Every failure leaves as an InvokeTargetException.
 * RuntimeProxy remembers the last method name it was asked to call. When a call ends in
 * OperationTimeoutException, the proxy posts the exception as XML to a second operation labelled
 * ErrorPipeLineOnTimout, then rethrows.
 */
using System;
using System.Collections;
using System.Xml;

using DrabeTix.Collections;
using DrabeTix.Cluster;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime
{
	/// <summary>
	/// Cluster node object which runs a processor for a sitemap.
	/// </summary>
	[ClusterNodeObject("Runtime")]
	public class RuntimeProcessorModule: ClusterNodeObject
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(RuntimeProcessorModule));

		/// <summary>
		/// Set by Init, replaced on each later Init and cleared by Close. work refuses to run while
		/// it is null or has no sitemap.
		/// </summary>
		private Processor.Processor processor;
		
		private delegate void InitSynchronizedDelegate(OperationType operationType);
		private delegate void CloseSynchronizedDelegate();
		private delegate string workSynchronizedDelegate(Hashtable dictionary);

		/// <summary>
		/// Provides a dialog to set the config options needed by this Node
		/// </summary>
		/// <returns>Null</returns>
		public static IClusterNodeObjectSettingsDialog SettingsDialog
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public RuntimeProcessorModule()
		{
			trace.WriteFine("Processor created, waiting for init...");
		}
			
		/// <summary>
		/// Initializing this processor
		/// </summary>
		public override void Init(OperationType operationType)
		{
			// When called off the cluster node's thread, the same method is re-run there through
			// Invoke with the original argument, so the processor is only built on that thread.
			if (ClusterNode.TheClusterNode.InvokeRequired)
				ClusterNode.TheClusterNode.Invoke(
					new InitSynchronizedDelegate(Init),
					new object[] {operationType}
				);
			else
			{
				try
				{
					string project = operationType.InitString;

					string systemxml = "";
					SystemConfiguration config = new SystemConfiguration();
					// Configuration errors are rethrown with the raw system XML appended to the
					// message, so a bad profile can be read from the log. The outer catch then
					// wraps that exception again.
					try
					{
						systemxml = operationType.SystemXml;
						ObjectConfigurator configurator = new ObjectConfigurator();
						configurator.Configure(config, systemxml);
						trace.WriteFine("System Configuration set.\nSystemConfiguration:\n" + systemxml);
					}
					catch(Exception cfgEx)
					{
						throw new Exception("System Configuration failed. " + cfgEx.Message + "\n\nSystemConfiguration:\n\n" + systemxml, cfgEx);
					}

					// A processor from an earlier Init is shut down before the new one replaces
					// it, so re-initialising with another profile does not leave two processors
					// running.
					if (processor != null)
					{
						processor.Shutdown();
					}
					processor = null;

					processor = new Processor.Processor(config);
					processor.Name = ClusterNodeName;
					processor.Load(new Sitemap.Sitemap(project));

					trace.WriteFine("Processor initialized with Projectfile '" + project + "'.");
				}
				catch(Exception ex)
				{
					// Logged here because the wrapping exception keeps only the message and the
					// combined stack trace.
					trace.WriteError(ex);
					throw new InvokeTargetException(ex);
				}
			}
		}
		
		/// <summary>
		/// Prepares this for closing it.
		/// </summary>
		public override void Close()
		{
			if (ClusterNode.TheClusterNode.InvokeRequired)
				ClusterNode.TheClusterNode.Invoke(
					new CloseSynchronizedDelegate(Close),
					null
				);
			else
			{
				try
				{
					trace.WriteFine("Shutdown processor, please wait...");

					// A repeated Close finds the field null and skips Shutdown, but still calls
					// base.Close again.
					if (this.processor != null) 
                        this.processor.Shutdown();
					this.processor = null;
					trace.WriteFine("Processor terminated.");
					base.Close();
				}
				catch(Exception ex)
				{
					throw new InvokeTargetException(ex);
				}
			}
		}
		
		/// <param name="dictionary">A Dictonary containing the data. (DictionaryEntry key="data", value=XmlDocument.OuterXml). BEWARE: It must be an Hashtable or derived from Hashtable, see remoting documentaion!</param>
		/// <returns>The processed data as XML string.</returns>
		public string work(Hashtable dictionary)
		{
			// Returns whatever the call on the cluster node's thread produced, cast back to
			// string.
			if (ClusterNode.TheClusterNode.InvokeRequired)
				return (string)ClusterNode.TheClusterNode.Invoke(
					new workSynchronizedDelegate(work),
					new object[] {dictionary}
				);
			else
			{
				try
				{
					// Check for processor and sitemap - we can't work without them:
					if (this.processor == null) 
					{
						throw new ArgumentNullException("processor", "Processor not completely initialized.");
					}
					if (this.processor.Sitemap == null) 
					{
						throw new ArgumentNullException("Sitemap", "Processor not completely initialized.");
					}

					XmlDocument xmlout = new XmlDocument();
					// Expects the input XML under the key "data". A missing key, or text that is
					// not well-formed XML, fails here and is wrapped like any processing error.
					xmlout.LoadXml((string)dictionary["data"]);
					XmlDocument result = this.processor.run(xmlout);
					return result.OuterXml;
				}
				catch(Exception ex)
				{
					throw new InvokeTargetException(ex);
				}
			}
		}
	}

	public class RuntimeProxy: OperationProxy
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(OperationProxy));
		/// <summary>
		/// These copies of the constructor arguments let handleOperationTimeout build a second
		/// proxy aimed at the same client and operation type.
		/// </summary>
		private ICreateOperation clusterProvider;
		private string clientID;
		private string label;
		private string operationTypeName;
		private object tag;
		/// <summary>
		/// Holds the last method name passed to Invoke or BeginInvoke; the error-pipeline call
		/// re-invokes this same method.
		/// </summary>
		private string methodName;

		public RuntimeProxy(ICreateOperation clusterProvider, string clientID, string operationTypeName, object tag, string label, TimeSpan timeout, int priority, int retries): base(clusterProvider, clientID, operationTypeName, tag, label, timeout, priority, retries)
		{
			this.clusterProvider = clusterProvider;
			this.clientID = clientID;
			this.operationTypeName = operationTypeName;
			this.tag = tag;
			this.label = label;
		}

		public override IAsyncResult BeginInvoke(string methodName, object[] parameters, System.AsyncCallback callback, object state)
		{
			this.methodName = methodName;
			return base.BeginInvoke (methodName, parameters, callback, state);
		}

		public override object Invoke(string methodName, object[] parameters)
		{
			try
			{
				this.methodName = methodName;
				return base.Invoke (methodName, parameters);
			}
			catch (OperationTimeoutException ex)
			{
				// Runs the error pipeline first, then rethrows the original timeout so the caller
				// still sees the failure.
				handleOperationTimeout(ex);
				throw;
			}
		}

		public override object EndInvoke(IAsyncResult ar)
		{
			try
			{
                OperationAsyncResult ores = (OperationAsyncResult)ar;
                RuntimeProxy p = (RuntimeProxy)ores.Proxy;
				return base.EndInvoke(ar);
			}
			catch(OperationTimeoutException ex)
			{
				handleOperationTimeout(ex);
				throw;
			}
		}

        /// <summary>
        /// Sends the timeout as an XML document to an operation labelled ErrorPipeLineOnTimout,
        /// with a one-hour timeout, priority 0 and no retries. BeginInvoke gets no callback, so its
        /// result is never collected. Any failure while posting is only logged as a warning, so it
        /// cannot replace the timeout being rethrown.
        /// </summary>
        private void handleOperationTimeout(Exception ex)
        {
            trace.WriteInfo("Operation timeout, calling error pipeline.", ex);

            try
            {
                DrabeTix.Data.Xml.DataPool pool = new DrabeTix.Data.Xml.DataPool();
                XmlDocument xmlDoc = pool.XmlDocument;
                // Assumes the pool document has a "DrabeTix.Data" root element to hang the
                // Exception node on.
                XmlNode n = xmlDoc.SelectSingleNode("DrabeTix.Data");
                XmlNode xmlEx = xmlDoc.CreateElement("Exception");
                n.AppendChild(xmlEx);
                handleInnerException(ex, xmlEx);

                IDictionary inParameters = new Hashtable();
                inParameters["data"] = xmlDoc.OuterXml;

                OperationProxy p = new OperationProxy(clusterProvider, clientID, operationTypeName, tag, "ErrorPipeLineOnTimout", TimeSpan.FromHours(1), 0, 0);

                p.BeginInvoke(methodName, new object[] {inParameters}, null, null);
            }
            catch (Exception ex2)
            {
                trace.WriteWarning(ex.Message, ex2);
            }
        }

        /// <summary>
        /// Writes the exception's Message, StackTrace, HelpLink, Source and TargetSite under
        /// parent, then an InnerException element filled by recursion. At the end of the chain the
        /// recursion returns at once, leaving the last InnerException element empty.
        /// </summary>
        private void handleInnerException(Exception innerException, XmlNode parent)
        {
            if (innerException == null)
                return;

            XmlNode message = parent.OwnerDocument.CreateElement("Message");
            message.InnerText = innerException.Message;

            XmlNode stackTrace = parent.OwnerDocument.CreateElement("StackTrace");
            stackTrace.InnerText = innerException.StackTrace;

            XmlNode helpLink = parent.OwnerDocument.CreateElement("HelpLink");
            helpLink.InnerText = innerException.HelpLink;

            XmlNode source = parent.OwnerDocument.CreateElement("Source");
            source.InnerText = innerException.Source;

            XmlNode targetSite = parent.OwnerDocument.CreateElement("TargetSite");
            targetSite.InnerText = innerException.TargetSite.ToString();

            XmlNode inner = parent.OwnerDocument.CreateElement("InnerException");
            handleInnerException(innerException.InnerException, inner);

            parent.AppendChild(message);
            parent.AppendChild(stackTrace);
            parent.AppendChild(helpLink);
            parent.AppendChild(source);
            parent.AppendChild(targetSite);
            parent.AppendChild(inner);
        }
	}
}
