using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Collections.Generic;

using DrabeTix.Data.Xml;


using DrabeTix.Runtime.Sitemap;

using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.Processor
{
	/// <summary>
	/// Provides an executable Pipeline
	/// </summary>
	public class Processor
	{
		/// <summary>
		/// string to store the local processors name.
		/// </summary>
		/// 
		private string name = Process.GetCurrentProcess().Id.ToString();
		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		public virtual void OnStateChanged(ProcessorStateChangedEventArgs e)
		{
			// Subscribers run synchronously on the caller's thread, so a slow or throwing handler
			// delays or aborts the processing step that raised the event.
			if (StateChanged != null)
			{
				StateChanged(this, e);
			}
		}

		/// <summary>
		/// Convenience overload that carries only an action name; module id, message and duration
		/// keep their empty defaults.
		/// </summary>
		public virtual void OnStateChanged(string action)
		{
			ProcessorStateChangedEventArgs e = new ProcessorStateChangedEventArgs(action);

			if (StateChanged != null)
			{
				StateChanged(this, e);
			}
		}

		/// <summary>
		/// Used for END_OPERATION, where duration is the stopwatch tick count, not milliseconds or
		/// a TimeSpan.
		/// </summary>
		public virtual void OnStateChanged(string action, long duration)
		{
			ProcessorStateChangedEventArgs e = new ProcessorStateChangedEventArgs("", "", action, duration);

			if (StateChanged != null)
			{
				StateChanged(this, e);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="e"></param>
		public virtual void OnCancel(ProcessorCancelEventArgs e)
		{
			// A handler that sets Cancel turns the event into a PipelineCanceledException, which
			// executePipeline rethrows without routing it to an error pipeline.
			if (Cancel != null)
			{
				Cancel(this, e);
				if (e.Cancel)
				{
					throw new PipelineCanceledException("Processing canceled!");
				}
			}
		}


		/// <summary>
		/// 
		/// </summary>
		public String Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// This static tracer also serves as the lock object in Load, so the lock is shared by
		/// every Processor instance in the process.
		/// </summary>
		private static readonly ITrace trace = TraceManager.GetTracer(
		  typeof(Processor)
		);

		private static readonly ITrace traceIntrospection = TraceManager.GetTracer(
		  "DrabeTix.Runtime.Introspection"
		);


		/// <summary>
		/// 
		/// </summary>
		/// <param name="systemConfiguration"></param>
		public Processor(SystemConfiguration systemConfiguration)
		{
			// The configuration is later handed to every Cache, so it must be present before any
			// run.
			if (systemConfiguration == null)
			{
				throw new ArgumentNullException("systemConfiguration");
			}
			this.sysConfig = systemConfiguration;

			// Add Resolver for IExtension-Assemblies in the local path.
			String localPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			// Resolvers are registered before the pool exists so components created by the pool
			// can resolve extension assemblies from the local folder and the configured DSE
			// folder.
			AssemblyLoader.Instance.AddResolver(localPath);
			AssemblyLoader.Instance.AddResolver(Path.Combine(localPath, DsePath));
			pool = new ComponentPool(this);

		}

		/// <summary>
		/// Gets the sitemap this Processor has loaded
		/// </summary>
		/// <value>The currently loaded sitemap.</value>
		public ISitemap Sitemap
		{
			get
			{
				return sitemap;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public ComponentPool Pool
		{
			get { return pool; }
		}

		/// <summary>
		/// 
		/// </summary>
		public SystemConfiguration SystemConfiguration
		{
			get { return sysConfig; }
		}

		/// <summary>
		/// Gets the current Cache.
		/// </summary>
		public Cache Cache
		{
			get
			{
				return cache;
			}

		}

		/// <summary>
		/// Loads the given sitemap into this Processor.
		/// </summary>
		/// <param name="sitemap">The sitemap that shall be loaded.</param>
		public void Load(ISitemap sitemap)
		{

			// Reloading swaps pool, pipelines and sitemap together; the lock keeps two concurrent
			// loads from interleaving these steps.
			lock (trace)
			{
				if (this.sitemap != null)
				{
					// The previous sitemap's component path is unregistered first so its
					// assemblies are no longer resolved once it is replaced.
					AssemblyLoader.Instance.RemoveResolver(this.sitemap.ComponentBasePath);
					if (pool != null)
					{
						pool.Shutdown();
					}

					// cleanup eventuell existing instances of components:
					pipelines = null;

					this.sitemap = null;

					// A fresh pool is required because the old one was shut down; initPipelines
					// creates every pipeline through it.
					pool = new ComponentPool(this);
				}

				// load sitemap
				this.sitemap = sitemap;

				// Add Resolver for IComponent-Assemblies in the path of DesignTime.
				AssemblyLoader.Instance.AddResolver(this.sitemap.ComponentBasePath);
				initPipelines();
			}
		}

		#region Methods
		/// <summary>
		/// Shuts down this instance.
		/// </summary>
		public void Shutdown()
		{
			// After Shutdown, sysConfig and pipelines are null, so any further run throws until a
			// new Processor is created.
			if (pool != null)
			{
				pool.Shutdown();
			}

			pipelines = null;
			this.sysConfig = null;
			this.sitemap = null;
		}

		/// <summary>
		/// Runs the given XmlDocument through the administered Pipelines until one matches the structure of the data.
		/// </summary>
		/// <param name="data">The XmlDocument to process.</param>
		/// <returns>
		/// returns an XmlDocument that is the result of the operation.
		/// </returns>
		public XmlDocument run(XmlDocument data)
		{
			return run(data, String.Empty);
		}


		public XmlDocument run(XmlDocument data, string pipelineName)
		{
			// With no pipelines loaded the input is returned as is, with no cache directory,
			// timing or state events.
			if (pipelines.Count == 0)
			{
				return data;
			}

			trace.WriteFine("START operation");

			// The stopwatch is null only before the very first run, so the first run keeps the
			// init start point set during loading.
			bool firstRun = timePerRunStopWatch == null;
			timePerRunStopWatch = new Stopwatch();
			OnStateChanged("START_OPERATION");

			// start stopWatch always set StartPoint
			timePerRunStopWatch.Start();
			// Wall clock start of this job; on later runs it also becomes the init start point, so
			// init time is measured per job.
			jobStartPoint = System.DateTime.Now;
			traceIntrospection.WriteFiner(String.Format("Processor.run: jobStartPoint=Now = {0}", jobStartPoint));


			// set initStartPoint to the job start on every run after the first one
			if (!firstRun)
			{
				// From the second run on, init time counts from the job start rather than from the
				// load.
				initStartPoint = jobStartPoint;
				traceIntrospection.WriteFiner(String.Format("Processor.run: initStartPoint=jobStartPoint = {0}", initStartPoint));
			}


			// reset adjustInitTime
			adjustInitTime = TimeSpan.Zero;
			traceIntrospection.WriteFiner("Processor.run: adjustInitTime=Zero");


			// instantiate Cache.
			cache = new Cache(sysConfig, sitemap, Guid.NewGuid().ToString());

			// always store incoming data as input.xml,
			data.Save(Path.Combine(cache.CacheDirectory, "input.xml"));
			// On failure data is set to null so the finally block skips introspection and saving
			// result.xml, and the exception still propagates.
			try
			{
				// An empty name means automatic selection by content; any other value, even
				// whitespace, is looked up by name.
				if (pipelineName == String.Empty)
				{
					data = runByDataMatch(data);
				}
				else
				{
					data = runByName(data, pipelineName);
				}

			}
			catch
			{
				data = null;
				throw;
			}
			finally
			{
				// Time reported by components through AdjustInitTime is moved from the run time to
				// the init time. Example: 900 ms elapsed with 200 ms adjustment gives runTime 700
				// ms and adds 200 ms to initTime.
				TimeSpan timePerRun = timePerRunStopWatch.Elapsed;

				traceIntrospection.WriteFiner(String.Format("Processor.run: elapsed = {0}", timePerRun));

				// correct Processor.run times. sumup initTime
				if (timePerRun > adjustInitTime)
				{
					// add initTime accumulate until first ok
					initTime += adjustInitTime;
					totalInitTime += initTime;
					timePerRun -= adjustInitTime;

					traceIntrospection.WriteFiner(String.Format("Processor.run: initTime+=adjustInitTime = {0}", this.initTime));
					traceIntrospection.WriteFiner(String.Format("Processor.run: totalInitTime+=initTime = {0}", totalInitTime));
				}

				// reset AdjustInitTime
				adjustInitTime = TimeSpan.Zero;
				// totalRunTime accumulates across all runs of this instance and is never reset
				// here.
				this.timePerRun = timePerRun;
				totalRunTime += this.timePerRun;

				traceIntrospection.WriteFiner("Processor.run: adjustInitTime=Zero");
				traceIntrospection.WriteFiner(String.Format("Processor.run: timePerRun = {0}", this.timePerRun));
				traceIntrospection.WriteFiner(String.Format("Processor.run: totalRunTime+=timePerRun = {0}", this.totalRunTime));



				// sump introspection data to data
				if (data != null)
				{

					if (addIntrospectionInData == true)
					{

						// Introspection is written only when the result contains a DrabeTix.Data
						// element anywhere; otherwise the timings are silently dropped.
						XmlElement el = (XmlElement)data.SelectSingleNode("//DrabeTix.Data");
						if (el != null)
						{

							// create Intro Element 
							XmlElement intro = (XmlElement)data.SelectSingleNode("//DrabeTix.Data/Introspection");
							// An existing Introspection element is reused, so repeated runs on the
							// same document append further timing entries to it.
							if (intro == null)
							{
								intro = data.CreateElement("Introspection");
								el.AppendChild(intro);
							}



							// create init element
							XmlElement initTimeNode = data.CreateElement("initTime");
							initTimeNode.InnerText = initTime.ToString();
							intro.AppendChild(initTimeNode);


							// create initTotal element
							XmlElement totalInitTimeNode = data.CreateElement("totalInitTime");
							totalInitTimeNode.InnerText = totalInitTime.ToString();
							intro.AppendChild(totalInitTimeNode);

							// create runTotal
							XmlElement totalRunTimeNode = data.CreateElement("totalRunTime");
							totalRunTimeNode.InnerText = totalRunTime.ToString();
							intro.AppendChild(totalRunTimeNode);


							// create run Element 
							XmlElement runTimeNode = data.CreateElement("runTime");
							runTimeNode.InnerText = this.timePerRun.ToString();
							intro.AppendChild(runTimeNode);
						}
					}


					data.Save(Path.Combine(cache.CacheDirectory, "result.xml"));
				}

				// Stopped only after the result is saved, so the END_OPERATION duration includes
				// introspection and saving time.
				timePerRunStopWatch.Stop();

				//reset introspection Times
				initTime = TimeSpan.Zero;
				traceIntrospection.WriteFiner("Processor.run: initTime=Zero");
				traceIntrospection.WriteFiner("Processor.run: reset InitTime, ExtraInitTime and Runtime of all transformers");

				// Per-component timings are zeroed after each run so the next run reports only its
				// own times.
				foreach (IPipeline pipeline in Pipelines)
				{
					foreach (IComponent component in ((Pipeline)pipeline).PipelineComponents)
					{
						if (component is IComponentPerformance)
						{
							((IComponentPerformance)component).InitTime =
							((IComponentPerformance)component).RunTime =
							((IComponentPerformance)component).ExtraInitTime = TimeSpan.Zero;
						}
					}
				}

				// The cache is cleared in the finally block, so input.xml, result.xml and
				// exception.xml do not outlive the run.
				cache.Clear();

				OnStateChanged("END_OPERATION", timePerRunStopWatch.ElapsedTicks);
				trace.WriteFine("END operation");
			}
			return data;
		}

		/// <summary>
		/// calculate time to correct the time of the first job after processor is initialized.
		/// </summary>
		/// <param name="timeSpan">to adjust</param>
		public void AdjustInitTime(TimeSpan timeSpan)
		{
			// Adjustments accumulate until the end of the current run, where they are moved into
			// initTime and reset to zero.
			adjustInitTime += timeSpan;
			traceIntrospection.WriteFiner(
				String.Format(
					"Processor.run: adjustInitTime+={0} = {1}",
					timeSpan,
					adjustInitTime)
				);
		}


		/// <summary>
		/// Runs the given XmlDocument trought next Pipeline that matches the structure of the data
		/// </summary>
		/// <param name="data"




		///>The XmlDocument to process.</param>
		/// <returns>returns an XmlDocument that is the result of the operation.</returns>
		/// <remarks>
		/// If no Pipeline can be found that is matching to the XmlDocuments structure the instance of the XmlDocument will be returned.
		/// </remarks>
		public XmlDocument runByDataMatch(XmlDocument data)
		{
			// Without a match the document is returned unchanged and only a warning with the full
			// XML is traced.
			if (pipelines.Count == 0)
			{
				return data;
			}

			IPipeline applicablePipeline = match(data);

			if (applicablePipeline == null)
			{
				trace.WriteWarning(
				  new MessageDetails(
					"No pipeline in " + sitemap.Name + " matched the XML data.",
					"Data: " + data.InnerXml
				  )
				);
			}
			else
			{
				data = executePipeline(data, applicablePipeline, null);
			}

			return data;
		}

		/// <summary>
		/// Runs the given XmlDocument trought next Pipeline that matches the structure of the data in the order of the given Pipeline list.
		/// </summary>
		/// <param name="data"





		///>The XmlDocument to process.</param>
		/// <param name="pipeline"
		///>Execute all pipelines after this Pipeline.</param>
		/// <returns>returns an XmlDocument that is the result of the operation.</returns>
		/// <remarks>
		/// If no Pipeline can be found that is matching to the XmlDocuments structure the instance of the XmlDocument will be returned.
		/// </remarks>
		public XmlDocument runByDataMatch(XmlDocument data, IPipelineDescriptor pipeline)
		{
			// Only pipelines after the given descriptor in list order are considered; the
			// descriptor's own pipeline is never chosen.
			if (pipelines.Count == 0)
			{
				return data;
			}

			if (pipeline == null)
			{
				throw new ArgumentNullException("pipeline");
			}

			IPipeline applicablePipeline = matchAfterPipeline(data, pipeline);

			if (applicablePipeline == null)
			{
				trace.WriteWarning(
				  new MessageDetails(
					"No pipeline matched the XML data.",
					data.InnerXml
				  )
				);
			}
			else
			{
				data = executePipeline(data, applicablePipeline, null);
			}

			return data;
		}

		/// <summary>
		/// Runs the given XmlDocument trought the pipeline as defined by the name paramter.
		/// </summary>
		/// <param name="data"


		///>The XmlDocument to process.</param>
		/// <param name="name"
		///>the Pipeline to use.</param>
		/// <returns>returns an XmlDocument that is the result of the operation.</returns>
		/// <remarks>
		/// The Pipeline name is matched with the name-Attribute of the EvdaTec-Pipeline Element.
		/// If no Pipeline can be found with the given name the instance of the XmlDocument will be returned.
		/// </remarks>
		public XmlDocument runByName(XmlDocument data, String name)
		{
			return runByName(data, name, null);
		}

		/// <summary>
		/// Runs the given XmlDocument trought the pipeline as defined by the name paramter.
		/// </summary>
		/// <param name="data"




		///>The XmlDocument to process.</param>
		/// <param name="name"
		///>the Pipeline to use.</param>
		/// <param name="exceptionPipeName"
		///>the ExceptionHandlingPipeline to use.</param>
		/// <returns>returns an XmlDocument that is the result of the operation.</returns>
		/// <remarks>
		/// The Pipeline name is matched with the name-Attribute of the EvdaTec-Pipeline Element.
		/// If no Pipeline can be found with the given name the instance of the XmlDocument will be returned.
		/// </remarks>
		public XmlDocument runByName(XmlDocument data, String name, String exceptionPipeName)
		{
			// A null or whitespace exceptionPipeName means no explicit error pipeline;
			// executePipeline then searches one by matching the failed document.
			if (pipelines.Count == 0)
			{
				return data;
			}

			IPipeline namedPipeline = match(name);
			IPipeline namedErrorPipeline = match(exceptionPipeName);

			if (namedPipeline == null)
			{
				trace.WriteWarning("No pipeline matched the name '" + name + "'");
			}
			else if (namedErrorPipeline == null && !string.IsNullOrWhiteSpace(exceptionPipeName))
			{
				trace.WriteWarning("No pipeline matched the name '" + exceptionPipeName + "'");
			}
			else
			{
				data = executePipeline(data, namedPipeline, namedErrorPipeline);
			}

			return data;
		}

		/// <summary>
		/// Executes the given IPipeline with given Xmldocument data
		/// </summary>
		/// <param name="data"




		///>The Xmldocument to process</param>
		/// <param name="pipeline"
		///>The IPipeline to execute</param>
		/// <param name="exceptionPipeline"
		///>The IPipeline to match on exception</param>
		/// <returns>XmldDocument as result of the execution</returns>
		private XmlDocument executePipeline(XmlDocument data, IPipeline pipeline, IPipeline exceptionPipeline)
		{
			if ((pipeline == null) || (data == null))
			{
				return data;
			}

			// The clone preserves the input as it was before the pipeline changed it, so the error
			// pipeline receives that state plus the exception details.
			XmlDocument backup = (XmlDocument)data.Clone();
			try
			{
				data = pipeline.run(data);
				// A successful run resets the depth counter used to bound nested error handling.
				recursLevel = 0;
			}
			catch (PipelineCanceledException e)
			{
				// User defined cancel
				throw e;
			}
			catch (Exception ex)
			{
				// Any other error
				trace.WriteError(ex.Message, ex);
				trace.WriteFine(String.Format("Try to find an error pipeline...", ex.Message));

				// Error pipelines may themselves fail and recurse here; at depth three the chain
				// stops with a ProcessorException wrapping the last error.
				if (++recursLevel < 3)
				{


					data = backup;
					// Add Exception data
					AddExceptionInformation(data, ex);
					// Failures while writing the exception to the cache are only traced, so they
					// cannot mask the original error.
					try
					{
						data.Save(Path.Combine(cache.CacheDirectory, "exception.xml"));
						if (ex is PipelineBrokenException)
						{
							PipelineBrokenException brokenException = (PipelineBrokenException)ex;
							cache.add(brokenException.PipelineName, brokenException.Id, brokenException.ModuleName, data, true);
						}
						else
						{
							cache.add("None", "Exception", "Exception", Path.Combine(cache.CacheDirectory, "exception.xml"));
						}
					}
					catch (Exception ex2)
					{
						trace.WriteError(ex2);
					}



					IPipeline errorPipeline = exceptionPipeline;

					// no error pipeline defined, seek for one
					if (errorPipeline == null)
					{
						// The error document now carries state="Error" and an Exception element,
						// so pipelines matching that shape can act as error handlers.
						errorPipeline = match(data);
					}

					if (errorPipeline == null)
					{
						trace.WriteFine(String.Format("No error pipeline found. Throw the exception to the next level...", ex.Message));
						recursLevel = 0;
						// Rethrows the original exception, keeping its stack trace, to the caller.
						throw;
					}
					else
					{
						trace.WriteFine("Error pipeline found: " + errorPipeline.Name);
						data = executePipeline(data, errorPipeline, null);
					}


				}
				else
				{
					recursLevel = 0;
					trace.WriteWarning("Maximum recursion reached");
					throw new ProcessorException("Maximum recursion reached", ex);
				}

			}

			return data;
		}
		/// <summary>
		/// Matches the given xml document to the first pipeline in the pipeline list of a EvdaTec,
		/// WebMorpher, WinMorpher pipeline.
		/// </summary>
		/// <param name="data">The xml document to match</param>
		/// <returns>The IPipeline that fits the given xml document</returns>
		/// <remarks>If no IPipeline can be found in the pipeline list that is matching the given data null will be returned.</remarks>
		private IPipeline match(XmlDocument data)
		{
			// Checked for null because this overload is also used in error handling, which can run
			// after Shutdown has cleared the list.
			if (pipelines == null)
			{
				return null;
			}

			if (pipelines.Count == 0)
			{
				return null;
			}

			// List order decides priority: the first pipeline whose match succeeds wins even if
			// later ones also match.
			foreach (IPipeline pipeline in pipelines)
			{
				if (pipeline.match(data))
				{
					return pipeline;
				}
			}

			return null;
		}

		/// <summary>
		/// Matches the next pipeline in the pipeline list that fits the given xml document
		/// to a given pipeline
		/// </summary>
		/// <param name="data">The xml document to match</param>
		/// <param name="pipeline">The pipelinedescriptor to start with</param>
		/// <returns>The IPipeline that fits the giben xml document and pipelinedescriptor</returns>
		private IPipeline matchAfterPipeline(XmlDocument data, IPipelineDescriptor pipeline)
		{
			if (pipelines.Count == 0)
			{
				return null;
			}

			if (pipeline == null)
			{
				throw new ArgumentNullException("pipeline");
			}

			bool start = false;
			foreach (IPipeline currentPipeline in pipelines)
			{
				if (start && currentPipeline.match(data))
				{
					return currentPipeline;
				}

				// Descriptors are compared by reference, so the argument must be the same object
				// the loaded pipeline holds.
				if (currentPipeline.PipelineDescriptor == pipeline)
				{
					start = true;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets a pipeline that is simply defined by the given name
		/// </summary>
		/// <param name="name">The name of the pipeline</param>
		/// <returns>The IPipeline with the "right" name</returns>
		/// <remarks>If the given name cannot find a pipeline null will be returned</remarks>
		private IPipeline match(string name)
		{
			//shortcut
			if (pipelines.Count == 0)
			{
				return null;
			}

			foreach (IPipeline pipeline in pipelines)
			{
				// Case sensitive ordinal comparison; a null name matches only a pipeline whose
				// Name is null.
				if (pipeline.Name == name)
				{
					return pipeline;
				}
			}

			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		public List<IPipeline> Pipelines
		{
			get { return pipelines; }
		}

		/// <summary>
		/// Initializes all pipelines armed in the sitemap
		/// </summary>
		private void initPipelines()
		{
			// Marks the load time so the first run's init time counts from here.
			initStartPoint = System.DateTime.Now;

			traceIntrospection.WriteFiner(String.Format("Processor.initPipeLines: initStartPoint = {0}", initStartPoint));

			Stopwatch stopWatch = new Stopwatch();
			stopWatch.Start();
			try
			{
				// Replaced before creation starts; if a pipeline fails to create, the list keeps
				// only the ones built so far and the exception propagates.
				pipelines = new List<IPipeline>();

				foreach (IPipelineDescriptor pipelineDescriptor in sitemap.Pipelines)
				{


					IPipeline pipeline = (IPipeline)pool.CreateExecutableObject(pipelineDescriptor);
					pipelines.Add(pipeline);
				}
			}
			finally
			{
				// adding initTime to any Component in OnComponentLoad

				stopWatch.Stop();
				// Added rather than assigned, so component init time reported during loading is
				// kept.
				initTime += stopWatch.Elapsed;

				traceIntrospection.WriteFiner(String.Format("Processor.initPipeLines: initTime+=stopWatch.Elapsed = {0}", initTime));
			}
		}


		/// <summary>
		/// Insert exception into the root node of a given XmlDocument
		/// </summary>
		/// <param name="data">The XmlDocument where the exception should be added</param>
		/// <param name="exception">The exception which was thrown.</param>
		private void AddExceptionInformation(XmlDocument data, Exception exception)
		{
			if (data == null)
			{
				return;
			}

			if (exception == null)
			{
				return;
			}

			// Only a root element named DrabeTix.Data is updated; other documents stay unchanged
			// while still going to error handling.
			XmlNode root = data.SelectSingleNode("DrabeTix.Data");

			if (root == null)
			{
				return;
			}

			XmlAttribute state = (XmlAttribute)root.Attributes.GetNamedItem("state");
			if (state == null)
			{
				state = data.CreateAttribute("state");
				root.Attributes.Append(state);
			}
			state.Value = "Error";

			XmlNode node = data.CreateElement("Exception");
			root.AppendChild(node);

			handleInnerException(exception, node);
		}

		/// <summary>
		/// Builds an xml error document (type documentType) 
		/// containing the attribute "baseType" = "DocumentType" and
		/// the attribute "state" = "Error"
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		private XmlDocument buildErrorDocument(Exception ex)
		{
			XmlDocument newDoc = new XmlDocument();
			XmlNode main = newDoc.CreateElement("DrabeTix.Data");

			XmlAttribute baseType = newDoc.CreateAttribute("baseType");
			baseType.Value = "documentType";
			XmlAttribute state = newDoc.CreateAttribute("state");
			state.Value = "Error";
			main.Attributes.Append(baseType);
			main.Attributes.Append(state);


			XmlNode node = newDoc.CreateElement("Exception");
			main.AppendChild(node);

			handleInnerException(ex, node);
			newDoc.AppendChild(main);

			return newDoc;
		}

		/// <summary>
		/// Recurses down the InnerException chain; each level nests in its own InnerException
		/// element, and the innermost one stays empty.
		/// </summary>
		private void handleInnerException(Exception innerException, XmlNode parent)
		{
			if (innerException == null)
			{
				return;
			}

			XmlNode message = parent.OwnerDocument.CreateElement("Message");
			message.InnerText = innerException.Message;

			XmlNode stackTrace = parent.OwnerDocument.CreateElement("StackTrace");
			stackTrace.InnerText = innerException.StackTrace;

			XmlNode helpLink = parent.OwnerDocument.CreateElement("HelpLink");
			helpLink.InnerText = innerException.HelpLink;

			XmlNode source = parent.OwnerDocument.CreateElement("Source");
			source.InnerText = innerException.Source;

			XmlNode targetsite = parent.OwnerDocument.CreateElement("TargetSite");
			targetsite.InnerText = innerException.TargetSite != null ? innerException.TargetSite.ToString() : String.Empty; ;

			XmlNode inner = parent.OwnerDocument.CreateElement("InnerException");
			handleInnerException(innerException.InnerException, inner);

			parent.AppendChild(message);
			parent.AppendChild(stackTrace);
			parent.AppendChild(helpLink);
			parent.AppendChild(source);
			parent.AppendChild(targetsite);
			parent.AppendChild(inner);
		}


		/// <summary>
		/// Defaults to DSE\bin relative to the assembly folder; a readable dsePath setting in the
		/// extraction server config file overrides it, and read errors keep the default.
		/// </summary>
		private string DsePath
		{
			get
			{
				var dsePath = "DSE\\bin";
				var configFileName = string.Empty;
				try
				{
					String localPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
					configFileName = Path.Combine(localPath, "DrabeTix.Extraction.Server.Interface.dll.config");
					if (File.Exists(configFileName))
					{
						var extractionServerConfigDocument = new XmlDocument();
						extractionServerConfigDocument.Load(configFileName);
						var xmlNode = extractionServerConfigDocument.SelectSingleNode("/configuration/applicationSettings/DrabeTix.Extraction.Server.Properties.Settings/setting[@name='dsePath']/value/text()");
						if (xmlNode != null)
							dsePath = xmlNode.Value;
					}
				}
				catch (Exception ex)
				{
					trace.WriteWarning($"Reading extraction server configuration file '{configFileName}' failed.", ex);
				}

				return dsePath;

			}
		}


		/// <summary>
		/// 
		/// </summary>
		public delegate void ProcessorStateChangedEventHandler(object sender, ProcessorStateChangedEventArgs e);
		/// <summary>
		/// 
		/// </summary>
		public event ProcessorStateChangedEventHandler StateChanged;

		/// <summary>
		/// 
		/// </summary>
		public delegate void ProcessorCancelEventHandler(object sender, ProcessorCancelEventArgs e);
		/// <summary>
		/// 
		/// </summary>
		public event ProcessorCancelEventHandler Cancel;
		#endregion

		/// <summary>
		/// A normal processor was loaded with unified sitemap.xml 
		/// </summary>
		private SystemConfiguration sysConfig;

		/// <summary>
		/// The deployed sitemap
		/// </summary>
		private ISitemap sitemap;

		/// <summary>
		/// List of all instanciated pipelines
		/// </summary>
		private List<IPipeline> pipelines;

		/// <summary>
		/// Component pool handling all component instances of the sitemap 
		/// </summary>
		private ComponentPool pool;

		/// <summary>
		/// Gets or sets the addIntrospectionInData. when true the introspection Data is append to the root element in attribute Introspection.
		/// </summary>
		/// <remarks>please use only in Designtime</remarks>
		/// <value>The addIntrospectionInData to set.</value>
		public bool AddIntrospectionInData
		{
			get { return addIntrospectionInData; }
			set { addIntrospectionInData = value; }
		}

		private bool addIntrospectionInData;

		/// <summary>
		/// Gets or sets the designMode. 
		/// </summary>
		/// <value>The DesignMode to set.</value>
		/// <remarks>:if true then the process runs in design mode else the runs in operation mode. </remarks>
		public bool DesignMode
		{
			get { return this.designMode; }
			set { this.designMode = value; }
		}
		private bool designMode;

		/// <summary>
		/// Gets the timestamp of the first process run.
		/// </summary>
		/// <value>The time stamp of the first process run.</value>
		/// <remarks>:only in design mode this timestamp is the points to the moment the processor was initialized. if the processor is running in design mode the Timestamp equals to the JobStartPoint.</remarks>
		public DateTime InitStartPoint
		{
			get { return initStartPoint; }
		}

		/// <summary>
		/// Gets the time stamp of the current run.
		/// </summary>
		/// <value>The time stamp of the current process run.</value>
		public DateTime JobStartPoint
		{
			get { return jobStartPoint; }
		}

		/// <summary>
		/// Gets or sets the inittime. This is the initializat time of all components in the pipeline (component.initTime + component.extraInitTime).
		/// </summary>
		/// <value>The timespan value of initialize durartions of all components in the pipeline..</value>
		public TimeSpan InitTime
		{
			// Includes adjustments not yet folded in, so the value is correct while a run is still
			// in progress.
			get { return initTime + adjustInitTime; }
		}

		/// <summary>
		/// Gets the totalInittime. This is the summarized initialization time of all jobs on this processor instance.
		/// </summary>
		/// <value>The timespan value of initialize durartions of all jobs.</value>
		/// <remarks>: in design mode this value quals Inittime</remarks>
		public TimeSpan TotalInitTime
		{
			get { return totalInitTime + adjustInitTime; }
		}

		/// <summary>
		/// Gets the time needed for the last job.
		/// </summary>
		/// <value>The timePerJob.</value>
		public TimeSpan TimePerJob
		{
			get
			{
				// Throws NullReferenceException if read before the first run, because the
				// stopwatch is created only in run.
				TimeSpan timeSpan = timePerRunStopWatch.Elapsed;
				if (timeSpan > adjustInitTime)
				{
					return timeSpan - adjustInitTime;
				}

				return timeSpan;
			}
		}

		/// <summary>
		/// Gets the summarized time of all jobs.
		/// </summary>
		/// <value>The totalimeperjob in timespan.</value>
		public TimeSpan TotalTimePerJob
		{
			get
			{
				// Adds the current run's live time to the completed total, so during a run it
				// includes partial work.
				return totalRunTime + TimePerJob;
			}
		}


		/// <summary>
		/// Time when Proccesor Object is created.
		/// Used to calc how long it takes till the first component runs
		/// </summary>
		private DateTime initStartPoint;

		/// <summary>
		/// JObtimeStap
		/// </summary>
		private DateTime jobStartPoint;

		/// <summary>
		/// Gets or sets the cache.
		/// </summary>
		/// <value>The cache.</value>
		private Cache cache;


		/// <summary>
		/// Shared across nested executePipeline calls; it must be reset on every exit path or later
		/// failures would hit the limit early.
		/// </summary>
		private int recursLevel;

		/// <summary>
		/// timePerRun includes the time spendet with Initialize Componet or Pipeline.
		/// extraInitTime has to be added on the first run after reload.
		/// </summary>
		private TimeSpan initTime;

		/// <summary>
		/// initTotalTime.
		/// </summary>
		private TimeSpan totalInitTime;

		/// <summary>
		/// timePerRun includes the time spendet with Initialize Componet or Pipeline.
		/// extraInitTime has to be added on the first run after reload.
		/// </summary>
		private TimeSpan timePerRun;
		private TimeSpan totalRunTime;

		/// <summary>
		/// always collect time to prevent add initTime in anonymus IComponetentPerformance.ExtraInitTime
		/// </summary>
		private TimeSpan adjustInitTime;



		private Stopwatch timePerRunStopWatch;

	}


	#region public class ProcessorCancelEventArgs

	/// <summary>
	/// 
	/// </summary>
	public class ProcessorCancelEventArgs : EventArgs
	{
		/// <summary>
		/// 
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}

		private bool cancel;
	}
	#endregion
}
