/*
 * Builds a BELRAVEL document from the documents of a DataPool, lazily on the first read of
 * Document, then caches it. For each image source of a pool document, AddPages either lets a
 * Provider read the matching full-text XML file from the pool directory or loads the image file
 * and stores its bytes on a new page. One Provider instance is created at most once per build and
 * shared by all pool documents. Each source adds at least one page, since an empty page is
 * appended when nothing else was added. FillPage and WriteOrientation are static helpers that fill
 * a page with image bytes and wrapped XML text, and turn a stored text flow orientation into a
 * view angle.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BELRAVEL;
using BELRAVEL.Data.Provider;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Imaging;
using BELRAVEL.TalneZo;
using XML = System.Xml;
using System.IO;
using DrabeTix.Data.Xml.Design.Utility;

namespace DrabeTix.Data.Xml.Design
{
	using IPage = BELRAVEL.Data.Xml.Document.IPage;
    /// <summary>
    /// Konvertiert die in einer zugeordneten Datenpool enthaltenen Dokumente in ein BELRAVEL-Dokument.
    /// </summary>
    public class BELRAVELDocumentProvider
    {
        #region Variablen/Membervariablen
        private bool useDetails;
        private bool allDocuments;
        private DataPool dataPool;
        /// <summary>
        /// Cached result of Document; null until the first access and only assigned there, so later
        /// changes to the pool are not picked up.
        /// </summary>
        private IDocument belravelDocument;
        /// <summary>
        /// Fallback folder for image files and the folder searched for full-text XML files; may be
        /// empty.
        /// </summary>
        private string poolDirectory;
        #endregion

        #region Konstruktoren
        /// <summary>
        /// Defaults to no pool directory, OCR details used and all documents read.
        /// </summary>
        public BELRAVELDocumentProvider(DataPool dataPool)
          : this(dataPool, string.Empty)
        {
        }

        public BELRAVELDocumentProvider(DataPool dataPool, string poolDirectory)
          : this(dataPool, poolDirectory, true)
        {
        }

        public BELRAVELDocumentProvider(DataPool dataPool, string poolDirectory, bool useDetails)
          : this(dataPool, poolDirectory, useDetails, true)
        {
        }

        public BELRAVELDocumentProvider(DataPool dataPool, string poolDirectory, bool useDetails, bool allDocuments)
        {
            this.dataPool = dataPool;
            this.poolDirectory = poolDirectory;
            this.useDetails = useDetails;
            this.allDocuments = allDocuments;
        }
        #endregion

        #region Public
        /// <summary>
        /// Rückgabe des BELRAVEL-Dokuments
        /// </summary>
        public IDocument Document
        {
            get
            {
                // Built only once; every later read returns the same instance.
                if (belravelDocument == null)
                {
                    IDocument doc = new BELRAVEL.Data.Xml.Document.Document();

                    // Without a pool or root node, an empty document is cached.
                    if (dataPool != null && dataPool.RootNode != null)
                    {
                        // Provider kann erst nach Initialisierung des ersten Document-Objektes erzeugt werden.
                        Provider provider = null;

                        if (AllDocuments)
                        {
                            // Alle Dokumente der Feldkollektion einlesen
                            foreach (Document document in dataPool.RootNode.Documents)
                            {
                                AddPages(ref doc, ref provider, document);
                            }
                        }
                        else if (dataPool.RootNode.Documents.Count > 0)
                        {
                            // Nur erstes Dokument der Feldkollektion einlesen 
                            AddPages(ref doc, ref provider, dataPool.RootNode.Documents[0]);
                        }
                    }
                    // Cached even when no pages were added.
                    belravelDocument = doc;
                }
                return belravelDocument;
            }
        }

        /// <summary>
        /// Die OCR-Details sollen verwendet werden
        /// </summary>
        public bool UseDetails
        {
            get
            {
                return useDetails;
            }
        }

        /// <summary>
        /// Alle Dokumente der Feldkollektion einlesen
        /// </summary>
        public bool AllDocuments
        {
            get
            {
                return allDocuments;
            }
        }

        /// <summary>
        /// Füllt die Pagedaten mit Bild- und Detailinformationen
        /// </summary>
        /// <param name="page">BELRAVEL-Page-Objekt</param>
        /// <param name="image">Bildobjekt</param>
        /// <param name="document">Textinformationen</param>
        public static bool FillPage(BELRAVEL.Data.Xml.Document.Page page, BELRAVEL.Imaging.Image image, XML.XmlDocument document)
        {
            // Returns false when page is null or when both image and document are null; otherwise
            // true.
            if (page == null)
            {
                return false;
            }

            bool result = false;

            if (image != null)
            {
                MemoryStream imageStream = new MemoryStream();
                image.Save(imageStream);
                imageStream.Flush();
                imageStream.Position = 0;
                page.Image.Data.Data = imageStream.ToArray();
                result = true;
            }

            if (document != null)
            {
                MemoryStream xmlStream = new MemoryStream();
                document.Save(xmlStream);
                xmlStream.Position = 0;

                // The length is handed to Wrapper.Crypt by reference together with the stream; its
                // output is stored as a Base64 string.
                uint length = (uint)xmlStream.Length;
                string wrappedDocument = Convert.ToBase64String(Wrapper.Crypt(xmlStream, ref length).ToArray());
                if (!string.IsNullOrEmpty(wrappedDocument))
                {
                    page.Text.Raw.Data = wrappedDocument;
                    // The encoding name recorded is the UTF-8 BodyName.
                    page.Text.Raw.Encoding = (new UTF8Encoding()).BodyName;
                }
                // Set even when the wrapped text came out empty and nothing was written to the
                // page.
                result = true;
            }

            return result;
        }
        #endregion

        #region Statische Methoden
        /// <summary>
        /// Schreibt die Textflussausrichtung aus der Datei im XML-Format fullTextFile als Bildwinkel
        /// in die Seite page. Fehler werden ignoriert.
        /// </summary>
        /// <param name="fullTextFile">Datei mit Textinformationen im XML-Format</param>
        /// <param name="page">Seite des BELRAVEL-Dokuments, in die der Winkel geschrieben werden soll</param>
        public static void WriteOrientation(string fullTextFile, IPage page)
        {
            try
            {
                XML.XmlDocument fullTextDocument = new XML.XmlDocument();
                fullTextDocument.Load(fullTextFile);

                // Reads the angle from drabetix/result/image/textfloworientation; a missing or
                // empty node leaves the page unchanged.
                XML.XmlNode orientationNode = fullTextDocument.SelectSingleNode("drabetix/result/image/textfloworientation");

                if (orientationNode != null && !string.IsNullOrEmpty(orientationNode.InnerText))
                {
                    int orientation = 0;

                    if (int.TryParse(orientationNode.InnerText, out orientation))
                    {
                        // Zero means no rotation, so nothing is saved.
                        if (orientation != 0)
                        {
                            // The angle is turned into its counter-rotation, e.g. 90 becomes 270
                            // and 270 becomes 90; Math.Abs keeps values above 360 positive, e.g.
                            // 450 gives 90.
                            orientation = Math.Abs(360 - orientation);
                            ImageRotator.SaveViewImageAngle(page, orientation);
                        }
                    }
                }
            }
            catch { }
        }
        #endregion

        #region Private
        /// <summary>
        /// The document is passed by reference because Provider.PrepareFile takes it by reference.
        /// The provider is passed by reference so that the single instance created here is reused
        /// for the following pool documents.
        /// </summary>
        private void AddPages(ref IDocument belravelDocument, ref Provider belravelProvider, Document poolDocument)
        {
            Pages pages = (Pages)belravelDocument.Pages;

            foreach (ImageSource imageSource in poolDocument.Sources)
            {
                // Vollständigen Dateinamen ermitteln.
                string fileName = GetFileName(imageSource.Url);
                // Page count before this source, used below to detect whether anything was added
                // for it.
                int pagesCount = belravelDocument.Pages.Count;

                // Bild hinzufügen wenn es vorhanden ist.
                if (File.Exists(fileName))
                {
                    // Name mit vollen Infos (Logpfad auf NAS!)
                    string fullTextFile = GetFullTextFileName(imageSource);

                    // With details, the provider reads the full-text file into the document
                    // instead of the image being loaded here.
                    if (UseDetails && File.Exists(fullTextFile))
                    {
                        // Provider einmalig instanzieren
                        if (belravelProvider == null)
                        {
                            belravelProvider = new Provider();
                        }
                        belravelProvider.PrepareFile(fullTextFile, ref belravelDocument);
                    }
                    else
                    {
                        // Without details or without a full-text file, only the image bytes are
                        // stored on a new page.
                        BELRAVEL.Data.Xml.Document.Page contentPage = pages.Create();

                        // Bild in den Imageblock des Pages-Objektes schreiben.
                        BELRAVEL.Imaging.Image page = new BELRAVEL.Imaging.Image(fileName);
                        MemoryStream imageStream = new MemoryStream();
                        page.Save(imageStream);
                        imageStream.Flush();
                        imageStream.Position = 0;
                        contentPage.Image.Data.Data = imageStream.ToArray();
                        pages.Append(contentPage);
                    }
                    // Also called when the full-text file does not exist; the load error is then
                    // swallowed inside WriteOrientation. The last page is the one just added for
                    // this source.
                    WriteOrientation(fullTextFile, pages.Last);
                }

                // Falls in der Source kein Bild vorhanden ist oder die Bilddateimit DOK-Information defkt ist
                // Die Detailinfo enthält Bildinformationen also wird das Bildobjekt nicht ausgelesen
                if (belravelDocument.Pages.Count == pagesCount)
                {
                    // Eine leere Seite
                    pages.Append(pages.Create());
                }
            }
        }

        /// <summary>
        /// Keeps the path when it exists. Otherwise, if the pool directory exists, only the file
        /// name part is combined with it, e.g. a missing "C:\scan\a.tif" with pool "D:\pool"
        /// becomes "D:\pool\a.tif". In all other cases the path is returned unchanged.
        /// </summary>
        private string GetFileName(string fileName)
        {
            if (!File.Exists(fileName))
            {
                if (!string.IsNullOrEmpty(poolDirectory) && Directory.Exists(poolDirectory))
                {
                    fileName = Path.Combine(poolDirectory, Path.GetFileName(fileName));
                }
            }
            return fileName;
        }

        private string GetFullTextFileName(ImageSource imageSource)
        {
            Guard.ArgumentNotNull(imageSource, "imageSource");

            // The XML name is derived from the source URL without extension, e.g. "scan/a.tif"
            // gives "a.xml" in the pool directory. With an empty pool directory this stays the
            // relative name "a.xml".
            return Path.Combine(poolDirectory, string.Format("{0}.xml", Path.GetFileNameWithoutExtension(imageSource.Url)));
        }
        #endregion
    }
}
