/*
 * Describes the header at the start of a SnapMatch cache file and serializes it. Initialize fills
 * the identity, creator and column fields from the core parameters. ReadWrite moves every field
 * through Persistence in one fixed order, and that order serves both writing and reading. Because
 * the same call sequence is used in both directions, it is the on-disk layout. Reading rejects a
 * file whose id length, id or version differs from the values held in this class. The record and
 * index block positions are not set here: callers assign them before writing and use
 * StartIndexBlock after reading.
 */
using System;
using System.IO;
using System.Resources;
using System.Xml.Serialization;
using System.Globalization;

using DrabeTix.SnapMatch.Core;

namespace DrabeTix.SnapMatch.Engine.Implementation
{
	/// <summary>
	/// Header for the indexerfile (cache file)
	/// </summary>
	public class CacheFileHeader
	{
		string cacheFileId;
		/// <summary>
		/// Declared before currentCacheFileId because static initializers run in text order; with
		/// version 20 the expected id is "SnapMatchCache20".
		/// </summary>
		private static int currentVersion = 20;
		private static string currentCacheFileId = "SnapMatchCache" + currentVersion.ToString(CultureInfo.InvariantCulture);
		int version;
		string information;
		long noOfRecords;
		int startRecordBlock;
		long recordBlockLength;
		long startIndexBlock;
		string[] columns;

		string creator;
		string creationTime;
		string creationMachine;

		public string CacheFileId
		{
			get { return cacheFileId; }
			set { cacheFileId = value; }
		}

		public int Version
		{
			get { return version; }
			set { version = value; }
		}

		public string Information
		{
			get { return information; }
			set { information = value; }
		}

		public long NoOfRecords
		{
			get { return noOfRecords; }
			set { noOfRecords = value; }
		}

		public int StartRecordBlock
		{
			get { return startRecordBlock; }
			set { startRecordBlock = value; }
		}

		public long RecordBlockLength
		{
			get { return recordBlockLength; }
			set { recordBlockLength = value; }
		}

		public long StartIndexBlock
		{
			get { return startIndexBlock; }
			set { startIndexBlock = value; }
		}

		public string[] Columns
		{
			get { return columns; }
			set { columns = value; }
		}

		public string Creator
		{
			get { return creator; }
			set { creator = value; }
		}

		public string CreationTime
		{
			get { return creationTime; }
			set { creationTime = value; }
		}

		public string CreationMachine
		{
			get { return creationMachine; }
			set { creationMachine = value; }
		}

		/// <summary>
		/// Creator and CreationTime are assigned inside the format arguments, so Information and
		/// the properties share one timestamp. Each column becomes its name plus "_Matched" or
		/// "_Ignored", e.g. a matched column "Amount" is stored as "Amount_Matched".
		/// </summary>
		public void Initialize(CoreParameters coreParameters)
		{
			if (coreParameters == null)
				throw new ArgumentNullException("coreParameters");

			Version = currentVersion;
			CacheFileId = currentCacheFileId;
			Information = String.Format(CultureInfo.InvariantCulture,
				"Version {0} Creator {1} CreationTime {2} {3} Columns",
				Version,
				Creator = Environment.UserName,
				CreationTime = DateTime.Now.ToString(CultureInfo.InvariantCulture),
				coreParameters.Columns.Count);
			CreationMachine = Environment.MachineName;
			Columns = new string[coreParameters.Columns.Count];
			for (int i = 0; i < coreParameters.Columns.Count; i++)
			{
				Columns[i] = coreParameters.Columns[i].Name +
					(coreParameters.Columns[i].ToMatch ? "_Matched" : "_Ignored");
			}
		}

		public void ReadWrite(Stream stream, bool write)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			if (!write)
			{
				// On read, the leading ushort is peeked and the position restored, so a file with
				// a wrong id length is rejected before the id itself is read from the same offset.
				ushort cacheFileIDLength = 0;
				long save = stream.Position;
				Persistence.ReadWrite(stream, write, ref cacheFileIDLength);
				stream.Position = save;
				if (cacheFileIDLength != currentCacheFileId.Length)
				{
					throw new SnapMatchException(String.Format(CultureInfo.InvariantCulture,
						"Invalid Index file: CacheFileIDLength {0} expected but {1} found",
						currentCacheFileId.Length, cacheFileIDLength));
				}
			}
			Persistence.ReadWrite(stream, write, ref this.cacheFileId);
			if (!write && this.cacheFileId != currentCacheFileId)
			{
				throw new SnapMatchException(String.Format(CultureInfo.InvariantCulture,
					"Invalid Index file: CacheFileID {0} expected but {1} found",
					currentCacheFileId, this.cacheFileId));
			}
			Persistence.ReadWrite(stream, write, ref this.version);
			if (!write && this.version != currentVersion)
			{
				throw new SnapMatchException(String.Format(CultureInfo.InvariantCulture,
					"Invalid Index file: Version {0} expected but {1} found",
					currentVersion, this.version));
			}

			Persistence.ReadWrite(stream, write, ref this.information);
			Persistence.ReadWrite(stream, write, ref this.noOfRecords);
			Persistence.ReadWrite(stream, write, ref this.startRecordBlock);
			Persistence.ReadWrite(stream, write, ref this.recordBlockLength);
			Persistence.ReadWrite(stream, write, ref this.startIndexBlock);
			Persistence.ReadWrite(stream, write, ref this.creator);
			Persistence.ReadWrite(stream, write, ref this.creationTime);
			Persistence.ReadWrite(stream, write, ref this.creationMachine);
			// The column count is written before the entries; on read it sizes the new array, so
			// the loop below reads exactly that many names. Writing needs columns to be non-null,
			// as Initialize leaves it.
			if (write)
			{
				int columnsCount = this.columns.Length;
				Persistence.ReadWrite(stream, write, ref columnsCount);
			}
			else
			{
				int columnsCount = 0;
				Persistence.ReadWrite(stream, write, ref columnsCount);
				this.columns = new string[columnsCount];
			}
			for (int i = 0; i < columns.Length; i++)
			{
				Persistence.ReadWrite(stream, write, ref this.columns[i]);
			}
		}
	}
}
