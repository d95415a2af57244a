using System;
using System.IO;
using System.Collections;
using System.Xml;

using DrabeTix.Runtime;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Wraps one existing cache folder. Construction fails with CacheNotFoundException if the
	/// folder is missing and with CacheCorruptException if summary.xml is missing or does not parse
	/// as XML.
	/// </summary>
	public class CacheFolder
	{
		private bool containError=false;
		private string summaryFile;
		
		private string href = string.Empty;
		private string defaultFile = string.Empty;

		private Hashtable tempCache = new Hashtable();

		public CacheFolder(string href)
		{
			if(!Directory.Exists(href))
				throw new CacheNotFoundException(string.Format("Cache folder '{0}' not exist.", href));

			this.href=href;
			
			// Checked once here, so *.Exception files that appear later are not reflected in
			// ContainError; the static ContainsError checks the disk on every call.
			containError = this.ErrorInFolder(System.IO.Path.Combine(href, "result.xml"));
			defaultFile = System.IO.Path.Combine(href, "result.xml");
			summaryFile = System.IO.Path.Combine(href, "summary.xml");
			
			if (!File.Exists(summaryFile))
				throw new CacheCorruptException("Summary file 'summary.xml' missing.");
			
			// The summary is loaded only to prove it parses. Any load error surfaces as
			// CacheCorruptException carrying the original message.
			try
			{
				XmlDocument docment = new XmlDocument();
				docment.Load(summaryFile);
			}
			catch (Exception e)
			{
				throw new CacheCorruptException(string.Format("Cannot read summary file. {0}", e.Message));			
			}
		}

		public string Href
		{
			get { return href; }
		}
		
		public static bool Exists(string href)
		{
			return Directory.Exists(href);	
		}
		
		public string Name
		{
			get
			{
				
				// Formatted with the current culture. It changes whenever entries in the folder
				// are added, removed or renamed.
				return Directory.GetLastWriteTime(href).ToString();
			}
		}

		public string Id
		{
			get
			{
				DirectoryInfo info = new DirectoryInfo(href);
				return info.Name;
			}
		}
		
		public string DefaultFile
		{
			get { return defaultFile; }
		}
		
		public bool ContainError
		{
			get
			{
				return this.containError;
			}
		}

		private bool ErrorInFolder(string file)
		{
			string[] errFiles = Directory.GetFiles(href, "*.Exception");
			if (errFiles.Length > 0)
				return true;
			
			return false;
		
		}

		static public bool ContainsError(string href)
		{
			string[] errFiles = Directory.GetFiles(href, "*.Exception");
			if (errFiles.Length > 0)
				return true;
			
			return false;
		
		}

		static public bool ContainsResult(string href)
		{
			if (File.Exists(System.IO.Path.Combine(href, "result.xml")))
				return true;
			return false;
		}

		/// <summary>
		/// Files are set to Normal first because File.Delete throws UnauthorizedAccessException on
		/// read-only files. Only top-level files get this treatment; subfolders go through the
		/// recursive Directory.Delete.
		/// </summary>
		public void Remove()
		{
			ResetCache();
			if(Directory.Exists(href))
			{
				foreach (string file in Directory.GetFiles(href))
				{
					string sf = File.GetAttributes(file).ToString();
					File.SetAttributes(file, FileAttributes.Normal);
					File.Delete(file);
				}
				Directory.Delete(href, true);
			}
		}

		public bool HasResult
		{
			get
			{
				if (File.Exists(System.IO.Path.Combine(href, "result.xml")))
					return true;
				return false;
			}
		}


		/// <summary>
		/// Reloads summary.xml and empties the item cache on each call. Paths come in document
		/// order: an entry that exists on disk is used as is; otherwise its file name is resolved
		/// inside this folder, so a moved or copied folder still finds its files.
		/// </summary>
		public string[] GetItemIds(string type)
		{
			ResetCache();

			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

			XmlDocument docment = new XmlDocument();
			docment.Load(summaryFile);
			
			XmlNodeList nodes = docment.SelectNodes("summary/file");
			
			foreach (XmlNode node in nodes)
			{
				if (File.Exists(node.InnerText))
				{
					list.Add(node.InnerText);
					continue;
				}

				list.Add(System.IO.Path.Combine(href, System.IO.Path.GetFileName(node.InnerText)));
			}
		
			return list.ToArray();
		}

		public string[] GetItemIds()
		{
			return GetItemIds(string.Empty);
		}

		/// <summary>
		/// Pools stay cached by id until the next GetItemIds or Remove. An empty id returns null; a
		/// null id makes Hashtable.Contains throw ArgumentNullException.
		/// </summary>
		public DataPool GetItem(string id)
		{
			if (id == string.Empty)
				return null;

			if (this.tempCache.Contains(id))
				return (DataPool)this.tempCache[id];

			DataPool dataPool = new DataPool();
			dataPool.Load(id);
			// Added only after Load returns, so a failed load leaves nothing cached.
			this.tempCache.Add(id, dataPool);
			
			return dataPool;
		}


		public static void Remove(string href)
		{
			if(Directory.Exists(href))
			{
				foreach (string file in Directory.GetFiles(href))
				{
					string sf = File.GetAttributes(file).ToString();
					File.SetAttributes(file, FileAttributes.Normal);
					File.Delete(file);
				}
				Directory.Delete(href, true);
			}
		}

		/// <summary>
		/// Copies only the top-level files of source into destination\&lt;source folder name&gt;.
		/// File.Copy does not overwrite, so a file already present there throws IOException. The
		/// copy is then reopened, which revalidates summary.xml.
		/// </summary>
		public static CacheFolder Copy(string source, string destination)
		{
			if(source == string.Empty)
				throw new ArgumentException("Please specify a source.");
				
			if(destination == string.Empty)
				throw new ArgumentException("Please specify a destination.");

			DirectoryInfo info = new DirectoryInfo(source);
			string sink = System.IO.Path.Combine(destination, info.Name);
			if(!Directory.Exists(sink))
			{
				Directory.CreateDirectory(sink);
			}

			foreach (string file in Directory.GetFiles(source))
         {
				File.Copy(file, System.IO.Path.Combine(sink, System.IO.Path.GetFileName (file)));
			}


			CacheFolder cacheFolder=new CacheFolder(sink);
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(cacheFolder.GetItemIds());

			// result.xml is rewritten too, but only when the folder has one.
			if (File.Exists(cacheFolder.defaultFile))
				list.Add(cacheFolder.defaultFile);
			
			// Image references in each item are adapted to the new folder. A file that fails to
			// load, adapt or save is left as copied, and the loop continues.
			foreach (string file in list)
			{
				try
				{
					string target = System.IO.Path.Combine(sink, System.IO.Path.GetFileName(file));
					DataPool dataPool = new DataPool();
					dataPool.Load(target);
					DataPoolHelper.AdaptImageReferences( dataPool, sink);
					dataPool.Save(target);
				}
				catch
				{
				}
			}
			return cacheFolder;
		}
		private void ResetCache()
		{
			this.tempCache = new Hashtable();
		}
	}

	/// <summary>
	/// Ausnahme, falls ein Cache-Ordner beschädigt ist.
	/// </summary>
	[Serializable]
	public class CacheCorruptException : ApplicationException
	{	
		/// <summary>
		/// Initialisiert eine neue Instanz von <see cref="CacheCorruptException"/>.
		/// </summary>
		public CacheCorruptException()
		{
		}

		/// <summary>
		/// Initialisiert eine neue Instanz von <see cref="CacheCorruptException"/> mit einer
		/// bestimmten Meldung für die Ausnahme.
		/// </summary>
		/// <param name="message">Usändige Meldung der Ausnahme.</param>
		public CacheCorruptException(string message) : base(message)
		{
		}
		
		/// <summary>
		/// Initialisiert eine neue Instanz von <see cref="CacheCorruptException"/> mit einer
		/// angegebenen Fehlermeldung und einem Verweis auf die innere Ausnahme, die diese
		/// Ausnahme verursacht hat.
		/// </summary>
		/// <param name="message">Die Fehlermeldung, in der der Grund der Ausnahme erklärt wird.</param>
		/// <param name="innerException">
		/// Die Ausnahme, die die aktuelle Ausnahme ausgelöst hat. Wenn der Wert des
		/// <paramref name="innerException" />-Parameters nicht null ist, wird sie im catch-Block
		/// ausgelöst.
		/// </param>
		public CacheCorruptException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Initialisiert eine neue Instanz von <see cref="CacheCorruptException"/> mit serialisierten
		/// Daten.
		/// </summary>
		/// <param name="info">
		/// Das <see cref="System.Runtime.Serialization.SerializationInfo"/>-Objekt, das die serialisierten
		/// Objektdaten enthält.
		/// </param>
		/// <param name="context">Der Kontext dur Serialisierung.</param>
		protected CacheCorruptException(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) :
			base(info, context)
		{	
		}
	}

	/// <summary>
	/// Ausnahme, falls ein Cache-Ordner nicht gefunden wird.
	/// </summary>
	[Serializable]
	public class CacheNotFoundException : ApplicationException
	{	
		/// <summary>
		/// Initialisiert eine neue Instanz von <see cref="CacheNotFoundException"/>.
		/// </summary>
		public CacheNotFoundException()
		{
		}

		/// <summary>
		/// Initialisiert eine neue Instanz von <see cref="CacheNotFoundException"/> mit einer
		/// bestimmten Meldung für die Ausnahme.
		/// </summary>
		/// <param name="message">Usändige Meldung der Ausnahme.</param>
		public CacheNotFoundException(string message) : base(message)
		{
		}
		
		/// <summary>
		/// Initialisiert eine neue Instanz von <see cref="CacheNotFoundException"/> mit einer
		/// angegebenen Fehlermeldung und einem Verweis auf die innere Ausnahme, die diese
		/// Ausnahme verursacht hat.
		/// </summary>
		/// <param name="message">Die Fehlermeldung, in der der Grund der Ausnahme erklärt wird.</param>
		/// <param name="innerException">
		/// Die Ausnahme, die die aktuelle Ausnahme ausgelöst hat. Wenn der Wert des
		/// <paramref name="innerException" />-Parameters nicht null ist, wird sie im catch-Block
		/// ausgelöst.
		/// </param>
		public CacheNotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Initialisiert eine neue Instanz von <see cref="CacheNotFoundException"/> mit serialisierten
		/// Daten.
		/// </summary>
		/// <param name="info">
		/// Das <see cref="System.Runtime.Serialization.SerializationInfo"/>-Objekt, das die serialisierten
		/// Objektdaten enthält.
		/// </param>
		/// <param name="context">Der Kontext dur Serialisierung.</param>
		protected CacheNotFoundException(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) :
			base(info, context)
		{	
		}
	}
}
