using System;
using System.IO;

using DrabeTix.Ide;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Yn;
using DrabeTix.Runtime.Sitemap;
using System.Xml;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Provides a way to process a document with a sitemap
	/// </summary>
	public class SitemapProvider
	{
        static readonly ITrace trace = TraceManager.GetTracer(typeof(SitemapProvider));

		#region" Events "

        /// <summary>
        /// Delegate to <see cref="ProcessorStateChanged"/> event
        /// </summary>
        [EventPublication("topic://ProcessorStateChanged")]
        public event EventHandler<
            DataEventArgs<ProcessorStateChangedEventArgs>>
            ProcessorStateChanged;

        /// <summary>
        /// This event is raised, when the processor's state changes
        /// </summary>
        /// <param name="o"></param>
        public void OnProcessorStateChanged(
            ProcessorStateChangedEventArgs o) 
        {
            EventHandler<
                DataEventArgs<ProcessorStateChangedEventArgs>
                > handler = 
                ProcessorStateChanged;

            if (handler != null) 
            {
                handler(this, new DataEventArgs
                        <ProcessorStateChangedEventArgs>
                        (o, "topic://ProcessorStateChanged"));
            }
        }
		#endregion

        #region" Members "
		private Sitemap.Sitemap sitemap;
		private bool usePublicInterface;
        private bool copyCacheIntoProject = true;
		private DrabeTix.Runtime.Server srv;
		private DrabeTix.Runtime.Processor.Processor processor;
        #endregion

        #region" Constructors "
        /// <summary>
		/// Creates an instance of sitemap provider
		/// </summary>
		/// <param name="sitemap">the underlying sitemap object</param>
		/// <param name="systemConfiguration">system-wide configuration</param>
		public SitemapProvider(
			Sitemap.Sitemap sitemap, 
			SystemConfiguration systemConfiguration) : this(sitemap, false,
            systemConfiguration, false)
		{	
		}
		
		/// <summary>
		/// Creates an instance of sitemap provider
		/// </summary>
		/// <param name="sitemap">the underlying sitemap object</param>
		/// <param name="usePublicInterface">determines whether the sitemap passes through the public interface (slower) or the processor is run locally</param>
		/// <param name="systemConfiguration">system-wide configuration</param>
		public SitemapProvider(
			Sitemap.Sitemap sitemap, 
			bool usePublicInterface, 
			SystemConfiguration systemConfiguration) : this(sitemap, usePublicInterface, 
            systemConfiguration, false)
		{
           
		}
		
        /// <summary>
        /// Creates an instance of sitemap provider
        /// </summary>
        /// <param name="sitemap">the underlying sitemap object</param>
        /// <param name="usePublicInterface">determines whether the sitemap passes through the public interface (slower) or the processor is run locally</param>
        /// <param name="systemConfiguration">system-wide configuration</param>
        /// <param name="designMode">sets the design mode of the local processor</param>
		public SitemapProvider(
			Sitemap.Sitemap sitemap, 
			bool usePublicInterface, 
			SystemConfiguration systemConfiguration,
            bool designMode)
		{
			if (sitemap == null)
				throw new ArgumentNullException("sitemap");
			
			if (systemConfiguration == null)
                    throw new ArgumentNullException("systemConfiguration");
			
			EventBroker.Instance.Register(this);

			this.usePublicInterface = usePublicInterface;
			this.sitemap = sitemap;
			
			// Exactly one of srv and processor is created; the other stays null.
			if (usePublicInterface)
			{
				srv = new DrabeTix.Runtime.Server(StartUpMode.Local);
			}
			else
			{
				// create and load the local processor
				processor = new Processor.Processor(systemConfiguration);
                // Design mode is set before the sitemap is loaded into the processor.
                processor.DesignMode = designMode;
				processor.Load(this.sitemap);
				
				// register processor state changed notification
				processor.StateChanged +=
					new Processor.Processor.ProcessorStateChangedEventHandler(
					processor_StateChanged);
			}
		}

		private void processor_StateChanged(object sender,
			ProcessorStateChangedEventArgs e)
		{
			this.OnProcessorStateChanged(e);
		}
		#endregion

		#region" Properties "
		public DrabeTix.Runtime.Processor.Processor Processor
		{
			get
			{
				return processor;
			}
		}

		#endregion

		public bool DesignMode
		{
			get
			{
				// False when there is no local processor.
				return processor != null && processor.DesignMode;
			}
			set
			{
				// Setting the value has no effect when there is no local processor.
				if (processor != null)
                {
                    if (usePublicInterface && value)
                        throw new Exception(
                            "DesignMode true cannot be used in "+
                            "combination with public interface of dsp.");

					processor.DesignMode = value;
                }
			}
		}

        /// <summary>
        /// Gets/Sets whether the cache folder should be copied
        /// into the project file after processing
        /// </summary>
        public bool CopyCacheIntoProject
        {
            get
            {
                return copyCacheIntoProject;
            }
            set
            {
                copyCacheIntoProject = value;
            }
        }

        /// <summary>
        /// Adds the Name, Details and InputDirectory annotations to the root node only where they
        /// are missing, so values already present in the input are kept. Details gets the same
        /// value as Name.
        /// </summary>
        private void PrepareDataPool(DataPool pool, string name, 
            string folder)
        {
            if (pool == null)
                throw new ArgumentNullException("pool");

            if (pool.RootNode.Annotations["Name"] == null)
            {
                pool.RootNode.Annotations.Add(
                    new Annotation(
                    pool, "Name", name));
            }

            if (pool.RootNode.Annotations["Details"] == null)
            {
                pool.RootNode.Annotations.Add(
                    new Annotation(
                    pool, "Details", name));
            }

            if (pool.RootNode.Annotations["InputDirectory"] == null)
            {
                 pool.RootNode.Annotations.Add(
                    new Annotation(
                    pool, "InputDirectory", folder));
            }
        }

		/// <summary>
		/// Processes a document with a specific InputItem
		/// </summary>
        /// <param name="item"></param>
		public void Provide(InputItem item)
		{
            // verify input item
            if (item == null)
                throw new ArgumentNullException("item");

            if (item.DataPool == null)
                throw new ArgumentNullException("Input item contains no data pool.");

            // Prepare output data pool
            DataPool o = new DataPool();

            try
            {
                XmlDocument result = null;
                // Works on a clone, so the annotations added here and the run itself leave the
                // item's own data pool unchanged. E.g. name "a.tif" and source "C:\In\a.tif" give
                // Name "a" and InputDirectory "C:\In".
                XmlDocument xmlInPool = (XmlDocument) item.DataPool.XmlDocument.Clone();
                DataPool inPool = new DataPool((XmlDocument)xmlInPool);

                this.PrepareDataPool(inPool, Path.GetFileNameWithoutExtension(item.Name), 
                    Path.GetDirectoryName(item.Source));

                if (usePublicInterface)
                {
                    result = srv.Run(this.sitemap, 
                        inPool.XmlDocument);
                }
                else
                {
                    result = processor.run(inPool.XmlDocument);
                }

                o = new DataPool(result);

                if (processor != null)
                    item.OutputItem.ProcessingTime = processor.TimePerJob.Ticks;

                // With a cache, its folder is copied into "<base path>\Cache" when
                // CopyCacheIntoProject is set, and the output item points to the copy; otherwise
                // it points to the processor's own cache directory. Without a cache, the output
                // item is reset.
                if (processor != null && processor.Cache != null)
                {
                    // Copy entire directory into project file
                    string newHref = Path.Combine(this.sitemap.BasePath,
                        "Cache");

                    string cacheDirectory = processor.Cache.CacheDirectory;

                    if (copyCacheIntoProject)
                    {
                        CacheFolder cacheFolder = CacheFolder.Copy(
                            processor.Cache.CacheDirectory,
                            newHref);
                        cacheDirectory = cacheFolder.Href;
                    }

                    item.OutputItem.InitOutputItem(cacheDirectory,
                        o);
                }
                else
                {
                    item.OutputItem.Reset();
                }
			}
            catch (Exception ex)
            {
                // Errors are logged and not rethrown. A cancelled run leaves the output item
                // unchanged. For any other error the cache is copied regardless of
                // CopyCacheIntoProject, so the output item can carry the exception next to the
                // cache.
                trace.WriteError(ex);

                if (!(ex is PipelineCanceledException))
                {
                    // Erstelle ein OutputItem, damit ggf. Hinweise 
                    // auf Fehlerursachen angezeigt werden
                    if (processor != null && processor.Cache != null)
                    {
                        // Copy entire directory into project file
                        string newHref = Path.Combine(this.sitemap.BasePath,
                            "Cache");

                        CacheFolder cacheFolder = CacheFolder.Copy(
                                processor.Cache.CacheDirectory,
                                newHref);

                        item.OutputItem.InitOutputItem(cacheFolder.Href, 
                            ex);
                    }
                    else
                    {
                        item.OutputItem.Reset();
                    }
                }
            }
		}
    }

}
