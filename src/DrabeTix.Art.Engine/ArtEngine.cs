using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.XPath;

using DrabeTix.Art.Engine.Interface;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Collections;
using DrabeTix.Art.Repository;

namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// Wraps an Engine and its training, extraction and inverted index interfaces. Settings supply
	/// the connection and the index cache file name. After Dispose the object is unusable.
	/// </summary>
	public class ArtEngine : IDisposable
	{
		static readonly ITrace trace = TraceManager.GetTracer ("DrabeTix.Art.Engine");

		string indexFileName = string.Empty;
		ArtEngineSettings settings;

		Engine engine;
		ITraining training;
		IExtraction aIExtraction;
		IInvertedIndex aIInvertedIndex;

		#region constructors

		/// <summary>
		/// Settings stay null here. Members that read settings need Initialize(settings) first.
		/// </summary>
		public ArtEngine ()
		{
			Initialize();
		}

		public ArtEngine (ArtEngineSettings settings)
		{
			// Initialize(settings) works on the engine, so the engine must exist before it runs.
			Initialize();
			Initialize (settings);
		}

		#endregion
		#region properties

		public ArtEngineSettings Settings
		{
			get { return settings; }
			// This only stores the reference. Debug level, index and sample settings are not
			// pushed to the engine the way Initialize(settings) does.
			set { settings = value; }
		}

		public string IndexFileName
		{
			get { return indexFileName; }
			set { indexFileName = value; }
		}

		/// <summary>
		/// Gets the engine. 
		/// </summary>
		/// <value>The engine.</value>
		public Engine Engine
		{
			get { return engine; }
		}

		/// <summary>
		/// Gets or sets the document parameters.
		/// </summary>
		/// <value>The document parameters.</value>
		public List<DocumentParameter> DocumentParameters
		{
			get { return engine.DocumentParameters; }
			set { engine.DocumentParameters = value; }
		}

		public bool UsageCountersUpdateEnabled
		{
			get { return aIExtraction.UsageCountersUpdateEnabled; }
			set { aIExtraction.UsageCountersUpdateEnabled = value; }
		}

		/// <summary>
		/// IEE Process Degree.
		/// </summary>
		public IEEProcessDegree IEEProcessDegree
		{
			get { return settings.IEEProcessDegree; }
			set 
			{ 
				// The value is kept in both places because TableAutoComplete passes
				// settings.IEEProcessDegree while extraction uses the engine's value.
				settings.IEEProcessDegree = value;
				engine.IEEProcessDegree = value; 
			}
		}

		#endregion

        /// <summary>
        /// Initializes engine object and retrieves the interfaces.
        /// </summary>
        public void Initialize ()
		{
			// Each call creates a new engine and replaces all three interface references.
			this.engine = Engine.CreateEngine ();

			this.training = engine.GetTrainingInterface ();
			this.aIExtraction = engine.GetExtractionInterface ();
			this.aIInvertedIndex = engine.GetInvertedIndexInterface ();
		}

		/// <summary>
		/// Initializes ARTSharp engine object with given settings.
		/// Loads the inverted index from cache file as well.
		/// </summary>
		/// <param name="settings">The settings.</param>
		public void Initialize (ArtEngineSettings settings)
		{
			this.settings = settings;
			
			// Set debug level
			int debugLevel = 0;
			// Trace levels map to engine levels 0 to 4, and Fine and Info both map to 2.
			// OnTraceCallback maps them back.
			if (trace.IsFinestEnabled) debugLevel = 4;
			else if (trace.IsFinerEnabled) debugLevel = 3;
			else if (trace.IsFineEnabled) debugLevel = 2;
			else if (trace.IsInfoEnabled) debugLevel = 2;
			else if (trace.IsWarningEnabled) debugLevel = 1;
			else debugLevel = 0;
			engine.ActivateDebugOutput (new TraceCallback (OnTraceCallback), debugLevel);

			// Create inverted index (loads the cache file and decides to load or update index)
			indexFileName = InvertedIndexHelper.CreateFullCacheFileName (settings.ComputerName, settings.RepositoryName, settings.DatabaseName);
			InvertedIndexHelper.InitializeArtEngineWithIndex (settings, engine, indexFileName, false);

			// Alternatives come on top of the best sample, so MaxUsedSamplesCount 3 gives 2
			// alternatives and 1 gives none.
			engine.AlternativesToExtract = settings.UseMultiSamples.MaxUsedSamplesCount - 1;
			// This goes through the property so the engine receives the value too.
			IEEProcessDegree = settings.IEEProcessDegree;
		}

        
        public void InitConfiguration(string repositoryName, bool clearRepository)
        {
            // The repositoryName argument is used instead of settings.RepositoryName.
            engine.Initialize(
                settings.ComputerName,
               "",    //we don't have instance names
               settings.DatabaseName,
               repositoryName,
               null,
               null,
               clearRepository);
        }

        /// <summary>
        /// Deactivate debug output of the engine and clear all allocated objects.
        /// After this method the engine is unusable.
        /// </summary>
        /// <seealso cref="DrabeTix.Art.Engine.Engine.DeactivateDebugOutput"/>
        public void Dispose ()
		{
			// Exceptions are logged as fatal and swallowed. A second call fails on the null engine
			// and is only logged.
			try
			{
				engine.DeactivateDebugOutput ();

				aIInvertedIndex.Dispose();
				aIInvertedIndex = null;
                
                engine.Dispose ();
				engine = null;

                trace.WriteFine("ART Transformer terminated. Disposed all objects");
			}
			catch (Exception ex)
			{
				trace.WriteFatal (ex);
			}
		}

		/// <summary>
		/// Adds the given document as training sample to the SAS.
		/// </summary>
		/// <param name="document">Document data to train.</param>
		/// <returns>Returns a status code.</returns>
		public int TrainDocument(DocumentData document)
		{
			return training.AddDocument (document.Doc, document.Compiled);
		}

        /// <summary>
        /// Extracts the content from the given input document.
        /// </summary>
        /// <param name="inputDocument">The input Document.</param>
        /// <param name="fixedType">Type of the fixed.</param>
        /// <returns>A Document as result of extraction.</returns>
        public Document ExtractDocument (DocumentData inputDocument, string fixedType)
		{
            // The three counters returned by extraction are discarded.
            int dummy1 = 0; int dummy2=0; int dummy3=0;
			DataPool dataPool = aIExtraction.ExtractDocument (
                inputDocument.Doc, inputDocument.Compiled, fixedType, ref dummy1, ref dummy2, ref dummy3);
            if (dataPool == null)
                return null;
            // Only the first document of the data pool is returned. The result is null when
            // extraction yields no pool.
            return dataPool.RootNode.Documents[0];
		}

		public Document TableAutoComplete (DocumentData inputDocument)
		{
			// This overload passes null as the table name.
			return TableAutoComplete(inputDocument, null);
		}
		public Document TableAutoComplete(DocumentData runtimeDocument, string tableName)
		{
			DataPool dataPool = engine.TableAutoComplete(runtimeDocument, tableName, settings.IEEProcessDegree);
			if (dataPool == null)
				return null;
			return dataPool.RootNode.Documents[0];
		}

		/// <summary>
		/// Return the associated Document saved with the id in the parameter of the current repository as a training sample.
		/// </summary>
		/// <param name="sampleId">The sample id.</param>
		/// <returns>
		/// the Document saved. Some of its properties might be null.
		/// <para>
		/// 'Document' refers that this structure contains the Doc/Compiled (Document/Image) data of the sample.
		/// </para>
		/// </returns>
		public DocumentData FetchDocument(int sampleId)
		{
			byte[] compiled;
			Document doc = training.GetDocument (sampleId, out compiled);
			return new DocumentData (doc, compiled);
		}

		public Document[] FetchAllDocuments()
		{
			return training.GetAllDocuments (true);
		}

		public DocumentV3[] FetchAllRepoDocuments()
		{
			IDataAccessV3_2 dataAccess = GetDataAccess ();
			return dataAccess.GetAllDocuments (true);
		}

        public void RemoveDocument(int sampleId)
        {
            training.RemoveDocument(sampleId);
        }

        /// <summary>
		/// Return data access that is used to create the inverted index as well.
		/// </summary>
		/// <returns></returns>
		public IDataAccessV3_3 GetDataAccess ()
		{
			// A separate EngineV3 is built from the repository settings on every call, independent
			// of the wrapped engine.
			EngineV3 eng = new EngineV3 ();
			((IEngineV3)eng).Settings = settings.ToRepoSettings();
			return ((IEngineV3)eng).GetDataAccess ();
		}

		/// <summary>
		/// Updates the inverted index.
		/// Otherwise recent sample changes may not be considered in the extraction
		/// </summary>
		public void UpdateInvertedIndex ()
		{
			// Get the modification count
			int count = InvertedIndexHelper.GetModificationCount (
                settings.ComputerName, 
                settings.LoginUser, 
                settings.GetDecryptedPassword (), 
                settings.RepositoryName, 
                settings.DatabaseName);

			// It is enough to continue with the value from cache file and update the values with the differences
			if (aIInvertedIndex.ModificationCount != count)
			{		
				// Reinitialize ART engine, because the GUI could have changed the settings 
				// (Login user, password, repository, db, MaxSamples, IEE)
				InvertedIndexHelper.InitializeArtEngineWithIndex (settings, engine, indexFileName, true);
			}
		}

		/// <summary>
		/// Saves the inverted index.
		/// </summary>
		public void SaveInvertedIndex ()
		{
			// The name comes from the current settings, not IndexFileName. It differs from the
			// loaded file if connection names changed since Initialize.
			string cacheFile = InvertedIndexHelper.CreateFullCacheFileName (settings.ComputerName, settings.RepositoryName, settings.DatabaseName);
			InvertedIndexHelper.SaveInvertedIndex (
                aIInvertedIndex, 
                cacheFile, 
                false, 
                settings.ComputerName, 
                settings.LoginUser, 
                settings.GetDecryptedPassword (), 
                settings.RepositoryName, 
                settings.DatabaseName);

			trace.WriteFiner (string.Format ("Inverted index cached into file '{0}'", cacheFile));
		}

		/// <summary>
		/// Gets the total number of documents in the repository.
		/// </summary>
		/// <returns></returns>
		public int GetDocumentCount ()
		{
			return training.GetDocumentCount ();
		}

	    /// <summary>
        /// Gets the image count in a document.
	    /// </summary>
        /// <param name="sampleId">The sample id.</param>
		/// <returns>number of images in a document</returns>
		public int GetImageCount (int sampleId)
		{
			return training.GetImageCount (sampleId);
		}
		
		/// <summary>
		/// Gets the image bytes for the sampleId/pageIndex combination.
		/// </summary>
		/// <param name="sampleId">The sample id.</param>
		/// <param name="pageIndex">Index of the sample/page.</param>
		/// <returns>image bytes (Tiff)</returns>
		public byte[] GetImage (int sampleId, int pageIndex)
		{
			byte[] content;
			Guid fileId;
			string ocrMachine;
			string variant;
			// Only the content is returned. File id, OCR machine and variant are dropped.
			training.GetImage(sampleId, pageIndex, out content, out fileId, out ocrMachine, out variant);

			return content;
		}

		/// <summary>
		/// Verifies whether the sample id exists in the repository.
		/// </summary>
		/// <param name="sampleId">The sample id.</param>
		/// <returns></returns>
		public bool DocumentExists (int sampleId)
		{
			return training.DocumentExists (sampleId);
		}

		/// <summary>
		/// Updates a training sample document.
		/// </summary>
		/// <param name="doc">The training/sample Document.</param>
		public void UpdateDocument(Document doc)
		{
			training.UpdateDocument (doc);
		}

		/// <summary>
		/// Updates the state of a training sample document.
		/// </summary>
		/// <param name="sampleId">The sample id.</param>
		/// <param name="newState">The new state.</param>
		public void UpdateState (int sampleId, string newState)
		{
			// The single id is wrapped in an array for the batch call.
			training.UpdateState (new int[] { sampleId }, newState);
		}

		/// <summary>
		/// Activates the debug output.
		/// </summary>
		/// <param name="level">The desired level.</param>
		/// <param name="traceCallback">The trace callback.</param>
		public void ActivateDebugOutput (int level, TraceCallback traceCallback)
		{
			engine.ActivateDebugOutput (traceCallback, level);
		}

		#region private Methods
		private void OnTraceCallback (int level, string message, string source, int line,
				string method, string category)
		{
			// Generate the full text
			string fullText = string.Format (
				"Level: {0}\r\n" +
				"Message: {1}\r\n" +
				"Source: {2}\r\n" +
				"Line: {3}\r\n" + 
				"Method: {4}\r\n" + 
				"Category: {5}", level, message, source, line, method, category);

			// The message serves as the short text, and fullText carries every callback detail.
			MessageDetails details = new MessageDetails (message, fullText);

			// Level 0 is an error and 1 a warning. Levels 2 and 3 map to Fine and Finer, and any
			// other value, including negative ones, goes to Finest.
			if (level == 0)
				trace.WriteError (details);
			else if (level == 1)
				trace.WriteWarning (details);
			else if (level == 2)
				trace.WriteFine (details);
			else if (level == 3)
				trace.WriteFiner (details);
			else
				trace.WriteFinest (details);
		}
		#endregion
	}
}
