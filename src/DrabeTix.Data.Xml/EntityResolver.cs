/*
 * Resolves a source's Url to a stream for reading or writing. A Url that starts with '#' names a
 * Resource found in the owning DataPool. A rooted path is used as a file path directly, and any
 * other Url is combined with BaseUri and must resolve to a local file. ReadBytes and WriteBytes
 * wrap OpenStream and CreateStream and dispose the stream they use.
 */
using System;
using System.IO;
using System.Globalization;

namespace DrabeTix.Data.Xml
{
	internal class EntityResolver
	{
		/// <summary>
		/// Holds the normalized base. An empty value means no base is set, which sends relative
		/// Urls to the branches that open them directly or throw.
		/// </summary>
		string baseUri = String.Empty;

		public EntityResolver()
		{
		}

		public EntityResolver(string baseUri)
		{
			this.BaseUri = baseUri;
		}

		public string BaseUri 
		{
			get 
			{
				return this.baseUri;
			}
			// Makes the base end in one backslash: "C:\data/" becomes "C:\data" and then
			// "C:\data\". A trailing backslash is not doubled, and null stays empty.
			set 
			{
				string val = value;
				if (String.IsNullOrEmpty(value))
				{
					val = String.Empty;
				}
				else 
				{
					val = val.TrimEnd('/');
					if(val.Length == 0 || val[val.Length-1]!='\\') 
					{
						val += '\\';
					}
				}
				this.baseUri = val;
			}
		}

		public Uri GetUri (string relativeUri)
		{
			Uri baseUri = new Uri(this.baseUri);
			return new Uri (baseUri, relativeUri);
		}

		public byte[] ReadBytes(SourceInstance sourceInstance)
		{
			using (Stream inputStream = this.OpenStream(sourceInstance))
			{
				// The buffer is sized from Length, and the loop is needed because Read may return
				// fewer bytes than asked. It stops early if the stream ends.
				byte [] bytes = new byte[inputStream.Length];
				int offset = 0;
				int read;
				while (offset < bytes.Length && (read = inputStream.Read(bytes, offset, bytes.Length - offset)) > 0)
				{
					offset += read;
				}

				return bytes;
			}
		}

		public byte[] ReadBytes(string path)
		{
			return File.ReadAllBytes(path);
		}

		internal Stream OpenStream(SourceInstance sourceInstance)
		{
			DataPool dataPool = sourceInstance.OwnerDataPool;
			string url = sourceInstance.Url;

			// The text after '#' is passed to SelectSingleNode, and the node it returns is cast to
			// Resource.
			if ( !String.IsNullOrEmpty(url) && url[0] == '#' )
			{
				string href = url.Substring(1);
				Resource resource = (Resource) dataPool.SelectSingleNode(href);

				if (resource == null)
				{
					throw new System.ArgumentException ( String.Format ( CultureInfo.InvariantCulture, "Resource {0} does not exist", url), "url");
				}

				return new MemoryStream(resource.BinaryData);
			}

			if ( !String.IsNullOrEmpty(url) )
			{
				// When no base is set, a relative Url is opened relative to the process working
				// directory.
				if(System.IO.Path.IsPathRooted(url) || String.IsNullOrEmpty(baseUri))
				{
					return System.IO.File.OpenRead(url);
				}
			}
			
			if (!String.IsNullOrEmpty(this.baseUri))
			{
				Uri uri = new Uri(this.baseUri);

				// if url references a local file
				uri = new Uri(uri, url);
				if (uri.IsFile)
				{
					return File.OpenRead(uri.LocalPath);
				}
				else
				{
					throw new ArgumentException("Cannot resolve url, it is not a file.", "baseUri");
				}
			}
			else
			{
				throw new System.ArgumentException("Cannot resolve url, unknown format.");
			}
		}

		/// <summary>
		/// Retries once after a collection and finalizer run, so that unreferenced streams still
		/// holding the file can be closed. If the second read fails, its exception propagates.
		/// </summary>
		static internal byte[] ReadAllBytes(string path)
		{
			try
			{
				return System.IO.File.ReadAllBytes(path);
			}
			catch
			{
				// If it couldn't be read the first time try again.
				GC.Collect();
				GC.WaitForPendingFinalizers();
				return System.IO.File.ReadAllBytes(path);
			}
		}

		public void WriteBytes(SourceInstance sourceInstance, byte[] bytes)
		{
			using (Stream stream = this.CreateStream(sourceInstance))
			{
				stream.Write(bytes,0,bytes.Length);
			}
		}

		internal virtual Stream CreateStream(SourceInstance sourceInstance)
		{
			DataPool dataPool = sourceInstance.OwnerDataPool;
			string href = sourceInstance.Url;

			if ( !String.IsNullOrEmpty(href) && href[0] == '#' )
			{
				string id = href.Substring(1);
				Resource resource = (Resource) dataPool.SelectSingleNode(id);
				if (resource == null)
				{
					throw new System.ArgumentException ( String.Format ( CultureInfo.InvariantCulture, "Resource {0} does not exist", href) , "href");
				}
				throw new NotImplementedException("GetOutputStream to Resource not implemented yet");
			}

			// Unlike OpenStream, a relative href with no base set is not opened directly and ends
			// in the final exception.
			if ( !String.IsNullOrEmpty(href) && System.IO.Path.IsPathRooted(href))
			{
				return File.Create(href);
			}

			if (!String.IsNullOrEmpty(this.baseUri))
			{
				Uri uri = new Uri(this.baseUri);

				// if href references a local file
				uri = new Uri(uri, href);
				if (uri.IsFile)
				{
					return File.Create(uri.LocalPath);
				}
				else
				{
					throw new System.ArgumentException("Cannot resolve url, it is not a file.", "baseUri");
				}
			}
			else
			{
				throw new System.ArgumentException("Cannot resolve url, unknown format.");
			}
		}
	}
}
