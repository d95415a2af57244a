using System;
using System.IO;
using System.Xml;
using DrabeTix.ArtClient;
using DrabeTix.Data.Xml;
using DrabeTix.ApplicationEnvironment;

namespace DrabeTix.Art.Design
{
	/// <summary>
	/// Repräsentiert einen Kandidat in einer Art-Client-Sichtweise
	/// </summary>
	public class CandidateProxy : IDisposable, ICandidateProxy
	{

		// Beinhaltet die Daten, die für den Kandidaten gelten.
		private DataPool sitemapResult;

		private Candidate candidate;

		// Bleibt false, wenn der Candidate fehlerhaft ist.
		private bool isValid;

		private string tempFolder = string.Empty;

		private string stateMessage = string.Empty;

		/// <summary>
		/// Konstruktor des CandidateProxy-Objektes
		/// </summary>
		public CandidateProxy(Candidate candidate, DataPool data, bool isValid, string stateMessage)
		{
			if(candidate==null)
			{
				throw new ArgumentNullException("candidate");
			}

			if(data==null)
			{
				throw new ArgumentNullException("data");
			}

			this.candidate= candidate;
			this.sitemapResult	= data;
			this.isValid		= isValid;
			this.stateMessage	= stateMessage;

			this.tempFolder = Path.Combine(SpecialFolders.GetTempPath(), "DSP_TrainingClient");

			// A fresh GUID subfolder per proxy keeps candidates with equal image file names apart,
			// and lets Dispose delete the whole folder without touching other proxies.
			this.tempFolder = Path.Combine(tempFolder, Guid.NewGuid().ToString());
			if(!Directory.Exists(tempFolder))
			{
				Directory.CreateDirectory(tempFolder);
			}

			// prüfen, ob das DataPool Resourcen enthält
			if(data.RootNode.Resources.Count==0)
			{
				// Wenn keine Resourcen enthalten sind, die Bilder und die Sitemaps in den TempOrdner kopieren.
				CopyToTempFolder(sitemapResult);
			}
			else
			{
				// Wenn Resourcenen enthalten sind, die Bilder und die Fulltexte aus den Resourcen
				// deembedden.
				data.MakeAllDeembedded(tempFolder);
			}

		}

		/// <summary>
		/// Gibt an, ob der Candidat gültige Daten beinhaltet.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return this.isValid;
			}
		}

		/// <summary>
		/// Gibt die Statusmeldung zurück, die beim verarbeiten des Candidats auftrat und im Status
		/// der Candidats enthalten ist.
		/// </summary>
		public string StateMessage
		{
			get
			{
				return this.stateMessage;
			}
		}

		/// <summary>
		/// Gibt den Filenamen des Fulltextes für ein Image zurück
		/// </summary>
		/// <param name="image">Das Image, für welches der Fulltext zurück gegeben werden soll.</param>
		public string GetFullTextFileName(ImageSource image)
		{
			if (image==null)
			{
				throw new ArgumentNullException("image");
			}

			// Only the file name stem is kept, so "C:\scan\page1.tif" maps to
			// "<tempFolder>\page1.xml"; two images with the same stem in one candidate would share
			// one fulltext file.
			string filename = System.IO.Path.Combine(this.tempFolder, System.IO.Path.GetFileNameWithoutExtension(image.Url)+@".xml");
			return filename;
		}

		/// <summary>
		/// Gibt das XmlDocument des Fulltextes zurück
		/// </summary>
		public XmlDocument GetFullText(ImageSource image)
		{
			if(image==null)
			{
				throw new ArgumentNullException("image");
			}

			string filename		= GetFullTextFileName(image);
			XmlDocument result	= null;

			// Returns null rather than throwing when no fulltext was copied or extracted for this
			// image.
			if(!System.IO.File.Exists(filename))
			{
				result = null;
			}
			else
			{
				result = new XmlDocument();
				result.Load(filename);
			}

			return result;
		}

		/// <summary>
		/// Gibt die Daten des Kandidaten zurück.
		/// </summary>
		public DataPool SitemapData
		{
			get
			{
				return this.sitemapResult;
			}
		}

		/// <summary>
		/// Gibt den Kandidaten zurück.
		/// </summary>
		public Candidate Candidate
		{
			get
			{
				return this.candidate;
			}
		}

		/// <summary>
		/// Kopiert die Dateien an einen TempOrt
		/// </summary>
		private void CopyToTempFolder(DataPool data)
		{
			// Sämtliche Bilder holen
			DataNodeCollection images = data.SelectNodes("//sources/image");
			foreach(ImageSource image in images)
			{
				CopyImageAndFulltext(image, tempFolder);

				string nameOnly = Path.GetFileName(image.Url);
				string newFilename = Path.Combine(tempFolder, nameOnly);
				// The URL is rewritten only after copying, because CopyImageAndFulltext still
				// reads the original path for the image and its fulltext.
				image.Url = newFilename;
			}
		}

		private void CopyImageAndFulltext(ImageSource image, string folder)
		{	
			string newFilename = Path.Combine(folder, Path.GetFileName(image.Url));
			// A URL already inside the target folder means the image was copied before; copying it
			// onto itself would fail.
			if(image.Url == newFilename)
			{
				// Wenn der SourceInstanceName und der Filename gleich sind, muss nichts kopiert werden
				return;	
			}

			// A read-only leftover with the same name would make the overwrite below fail, so its
			// attributes are reset first.
			if (File.Exists(newFilename))
			{
				File.SetAttributes(newFilename, FileAttributes.Normal); 
			}

			// Variant instances are written out in their result orientation instead of being
			// copied byte for byte.
			ImageVariantInstance svi = image.GetSourceInstance() as ImageVariantInstance;
			if(svi==null)
			{
				File.Copy(image.Url, newFilename, true);
			}		
			else
			{
				using(Stream destinationStream = new FileStream(newFilename, FileMode.Create))
				{
					svi.TransformImageToResultOrientation(destinationStream);
				}
			}
		

			// jetzt noch den Fulltext umkopieren
			string fulltextFilename	= Path.Combine(Path.GetDirectoryName(image.Url), 
				Path.GetFileNameWithoutExtension(image.Url))+@".xml";

			// The fulltext sits next to the image with the same stem and an .xml extension; images
			// without one are copied alone.
			if(File.Exists(fulltextFilename))
			{
				string newFulltextFilename	= Path.Combine(folder, 
					Path.GetFileNameWithoutExtension(image.Url))+@".xml";

				File.Copy(fulltextFilename, newFulltextFilename,true);

				XmlDocument doc = new XmlDocument();
				using(Stream imagestream = new FileStream(newFulltextFilename, FileMode.Open))
				{
					doc.Load(imagestream);
				}
				// Both name elements are pointed at the copied image so the fulltext no longer
				// refers to the source location.
				XmlElement node = doc.SelectSingleNode("/drabetix/result/name") as XmlElement;
				if(node!=null)
				{
					node.InnerText = newFilename;
				}
				node = doc.SelectSingleNode("/drabetix/result/image/name") as XmlElement;
				if(node!=null)
				{
					node.InnerText = newFilename;
				}
				doc.Save(newFulltextFilename);
			}
			
		}

		/// <summary>
		/// Disposed das CandidateProxy-Objekt
		/// </summary>
		public void Dispose()
		{
			// TempFiles löschen
			if(Directory.Exists(tempFolder))
			{
				// Deletes the copied images and fulltexts recursively; any file still held open
				// makes this throw.
				Directory.Delete(tempFolder, true);
			}
		}
	}
}
