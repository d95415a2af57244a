/*
 * Keeps the most recently loaded cache-file index in memory and reloads it when the parameters
 * name a different cache file. Load reads the cache header to find the index block and loads the
 * core index from there into a fresh core factory. It then copies the loaded parameters into the
 * caller's core parameters and applies an optional documents adaption file. The new index replaces
 * the held one only after all of this succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using DrabeTix.SnapMatch.Core;
using System.Globalization;


namespace DrabeTix.SnapMatch.Engine.Implementation
{
	public class TranformerIndexManager
	{
		private ITrace tr = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(typeof(TranformerIndexManager));
		private TransformerIndex transformerIndex;

		internal TransformerIndex GetLatestTranformerIndex(Parameters parameters)
		{
			string cacheFileName = parameters.GetLatestCacheFileName();
			// With nothing loaded the placeholder text is compared instead, so the first call
			// loads the named file.
			string loadedIndexFileName = transformerIndex != null ? transformerIndex.LoadedIndexFileName : "No loaded index";
			// Outdated cache files are deleted only after Load returns, since Load throws on
			// failure.
			if (cacheFileName != loadedIndexFileName)
			{
				string loadedFile = loadedIndexFileName;
				this.tr.WriteFine("Reloading classifier " + cacheFileName + ", replacing " + loadedFile);
				Load(cacheFileName, parameters);
				this.tr.WriteFine("Reloaded classifier " + cacheFileName + ", replacing " + loadedFile);

				// try to remove outdated cache files
				ImportDataImplementation.TryDeleteOutdatedCacheFiles(parameters.GetOutdatedCacheFileNames());
			}

			return transformerIndex;
		}

		private void Load(string cacheFileName, Parameters parameters)
		{
			TransformerIndex latestTransformerIndex = new TransformerIndex();
			latestTransformerIndex.LoadedIndexFileName = cacheFileName;

			tr.WriteFine(String.Format(CultureInfo.InvariantCulture, "Loading file {0}", cacheFileName));
			DateTime startTime = DateTime.Now;
			try
			{
				using (FileStream fs = new FileStream(cacheFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 4000000 /* large buffer for faster load from network */))
				{
					CacheFileHeader cacheFileHeader = new CacheFileHeader();
					cacheFileHeader.ReadWrite(fs, false);
					// The header is read first to learn where the index block starts; the stream
					// is then positioned there for the core loader.
					latestTransformerIndex.StartIndexBlock = cacheFileHeader.StartIndexBlock;
					fs.Position = cacheFileHeader.StartIndexBlock;
					latestTransformerIndex.CoreFactory = CoreFactory.Create(new CoreParameters());
					latestTransformerIndex.CoreFactory.GetPersistenceInterface().Load(fs).CopyTo(parameters.CoreParameters);
				}
			}
			catch (Exception e)
			{
				// Any failure while opening or reading the cache file is wrapped with the file
				// name, and transformerIndex is left unchanged.
				throw new SnapMatchException(
					String.Format(CultureInfo.InvariantCulture, "Could not load Index from cache file {0}", cacheFileName), e);
			}

			// The documents adaption file is optional; only invalid-data and serialization errors
			// are wrapped, other exceptions pass through as they are.
			if (File.Exists(parameters.DocumentsAdaptionFileName))
			{
				try
				{
					using (FileStream fs = new FileStream(parameters.DocumentsAdaptionFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 40000))
					{
						latestTransformerIndex.CoreFactory.GetDocumentsAdaptionInterface().Load(fs);
					}
					tr.WriteFine(String.Format(CultureInfo.InvariantCulture, "DocumentsAdaption {0} loaded", parameters.DocumentsAdaptionFileName));
				}
				catch (InvalidDataException ide)
				{
					throw new SnapMatchException(String.Format(CultureInfo.InvariantCulture, "Invalid DocumentsAdaption File {0}", parameters.DocumentsAdaptionFileName), ide);
				}
				catch (SerializationException ex)
				{
					throw new SnapMatchException(String.Format(CultureInfo.InvariantCulture, "Invalid DocumentsAdaption File {0}", parameters.DocumentsAdaptionFileName), ex);
				}
			}

			tr.WriteFine(String.Format(CultureInfo.InvariantCulture, "File {0} loaded in {1} seconds", cacheFileName,
				DateTime.Now.Subtract(startTime).TotalSeconds.ToString("0.00", CultureInfo.InvariantCulture)));

			// Assigned last, so a failed load keeps the previous index, and the next call retries
			// because the names still differ.
			transformerIndex = latestTransformerIndex;
		}
	}

	/// <summary>
	/// Holds what one load produced: the file name GetLatestTranformerIndex compares against, the
	/// core factory with the loaded index, and the header's index block offset.
	/// </summary>
	internal class TransformerIndex
	{
		string loadedIndexFileName;
		DrabeTix.SnapMatch.Core.ICoreFactory coreFactory;
		long startIndexBlock;

		public string LoadedIndexFileName
		{
			get { return loadedIndexFileName; }
			set { loadedIndexFileName = value; }
		}

		public DrabeTix.SnapMatch.Core.ICoreFactory CoreFactory
		{
			get { return coreFactory; }
			set { coreFactory = value; }
		}

		public long StartIndexBlock
		{
			get { return startIndexBlock; }
			set { startIndexBlock = value; }
		}
	}
}
