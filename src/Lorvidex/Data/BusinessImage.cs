/*
 * View model for one page image of a business document. It loads the image file on demand, makes a
 * 400-unit thumbnail on a queued work item and then finishes it on the dispatcher, and keeps a
 * rotation angle for the view. Selection goes through a container-resolved ISelectionScope.
 * Selecting an image builds a BELRAVEL document from the image bytes and the page's extraction
 * XML, after adding OCR entries for field locations, and can start an on-demand download of web
 * images in groups of five pages. The document's ImageErrors flag is shared by all images: once
 * ReportImageError sets it, thumbnail preparation and document building stop.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Threading;
using System.Windows.Threading;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Commands;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using DrabeTix.Rules.DataTypeLocator;

using BELRAVEL;
using BELRAVEL.Imaging;
using BELRAVEL.Data.Xml.Document;
using System.Runtime.InteropServices;
using BELRAVEL.Imaging.Interop;
using System.Windows;
using Lorvidex.Data.Properties;
using System.Linq;
using System.IO;
using System.Data;
using Lorvidex.Services;
using Image = BELRAVEL.Imaging.Image;

namespace Lorvidex.Data
{
	public class BusinessImage : ViewModel, ISelectable, IDisposable
	{
		/// <summary>
		/// Backing store for the image's model node; the private model property and the internal
		/// Model property both read and write it.
		/// </summary>
		private ImageSource xmodel;
		/// <summary>
		/// Set only by the dispatcher callback in PrepareImage; Thumb hides it until the view model
		/// is Ready.
		/// </summary>
		private System.Windows.Media.ImageSource thumb;
		/// <summary>
		/// Created lazily by BelravelImage; IsLoaded reports whether it exists, and OnTerminating
		/// and Dispose release it.
		/// </summary>
		private Image belravelImage;
		private Guid id;
		/// <summary>
		/// Degrees; RotateLeft and RotateRight keep it a multiple of 90 between -270 and 270.
		/// </summary>
		private int angle;
		private IDocument belravelDocument;
		/// <summary>
		/// Cache for Bitmap, so the conversion runs at most until one attempt succeeds.
		/// </summary>
		private System.Drawing.Bitmap bmp;
        /// <summary>
        /// Used by DownloadImageByOndemand and handed on unchanged to clones.
        /// </summary>
        private SapConnectorValidation scv;
		private bool isMultiSelected;


        #region ModelPropertyAccess
        private ImageSource model
		{
			get { return xmodel; }
			set { xmodel = value; }
		}
		#endregion

        public DelegateCommand<object> RotateLeftCommand { get; private set; }
        public DelegateCommand<object> RotateRightCommand { get; private set; }
        public DelegateCommand<object> DeleteCommand { get; private set; }

        /// <summary>
        /// Paired with GetDC; PrepareImage releases the screen device context it got with a zero
        /// window handle.
        /// </summary>
        [DllImport("user32", EntryPoint = "ReleaseDC")]
        static extern Int32 ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32", EntryPoint = "GetDC")]
		public static extern IntPtr GetDC(IntPtr ptr);

        public BusinessImage(IUnityContainer services, BusinessDocument parent, ImageSource model, SapConnectorValidation scv)
			: base(services, parent)
		{
			id = Guid.NewGuid();
			this.model = model;
            this.RotateLeftCommand = new DelegateCommand<object>(param => this.RotateLeft(), param => this.CanRotateLeft());
            this.RotateRightCommand = new DelegateCommand<object>(param => this.RotateRight(), param => this.CanRotateRight());
            // Captures the selection flag and the index before removal so that the image now at
            // that position takes over the selection. With 4 images, deleting the selected one at
            // index 3 leaves 3 and Math.Min(3, 2) selects the new last image; deleting index 1
            // selects the image that moved up from index 2.
            this.DeleteCommand = new DelegateCommand<object>(param =>
            {
                bool isSelected = IsSelected;
                int idx = this.Document.Images.IndexOf(this);
                IsSelected = false;
                Delete();
                if (isSelected)
                {
                    BusinessImage next = Document.Images.Count > 0
                        ? Document.Images[Math.Min(idx, Document.Images.Count - 1)]
                        : null;
                    if (next != null)
                        next.IsSelected = true;
                }
            }, param => this.CanDelete());
            ConstructionStrategy.DoConstruction(this);
            this.scv = scv;
        }
        #region Properties

        /// <summary>
        /// Null when the parent is not a BusinessDocument.
        /// </summary>
        public BusinessDocument Document
		{
			get { return Parent as BusinessDocument; }
		}

		public string Id
		{
			get { return this.id.ToString(); }
		}

		/// <summary>
		/// Raises a change notification on every set, even when the value is the same.
		/// </summary>
		public int Angle
		{
			get { return this.angle; }
			set
			{
				this.angle = value;
				base.SendPropertyChanged("Angle");
			}
		}

		/// <summary>
		/// Empty when there is no model or URL; otherwise the URL after AdjustPath, which may point
		/// into the home directory.
		/// </summary>
		public string Path
		{
			get
			{
				if (this.model == null || String.IsNullOrEmpty(model.Url))
				{
					return String.Empty;
				}
				return AdjustPath(model.Url);
			}
		}

		public ImageSource ImageSource
		{
			get
			{
				return this.model;
			}
		}

		/// <summary>
		/// Unlike Path, this reads the model without a null check.
		/// </summary>
		public string PageNumber
		{
			get
			{
				return model.PageNumber.ToString ();
			}
		}

        /// <summary>
        /// The first read with a non-empty Path opens the file and activates the view model; with
        /// an empty Path it keeps returning null.
        /// </summary>
        public Image BelravelImage
		{
			get
			{
				if (belravelImage == null &&
					string.IsNullOrEmpty(Path) == false)
				{
					belravelImage = new Image(Path);
					this.Activate();
				}

				return belravelImage;
			}
		}

		public bool IsLoaded
		{
			get
			{
				return belravelImage != null;
			}
		}

		/// <summary>
		/// Tries two ways and caches the first that works: saving the image to memory and decoding
		/// it, then writing a JPEG beside the adjusted file and loading that. Exceptions in either
		/// way are swallowed, so the result may be null.
		/// </summary>
		public System.Drawing.Bitmap Bitmap
		{
			get
			{
                if (bmp == null)
				{
                    try
                    {
                        // The stream stays open because a Bitmap loaded with FromStream needs its
                        // stream for the bitmap's lifetime.
                        MemoryStream ms = new MemoryStream();
                        BelravelImage.Save(ms);
                        bmp = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(ms);
                        return bmp;
                    }
                    catch (Exception)
                    {
                    }
	                try
	                {
		                // The JPEG name is the adjusted path with ".jpg" appended, e.g. "page.tif"
		                // becomes "page.tif.jpg".
		                IntPtr hImg = Img.ImgFileOpen(AdjustPath(this.model.Url) + ".jpg", "w", "JFIF");
		                if (hImg != default(IntPtr))
		                {
			                int error = Img.ImgFileGetLastError((IntPtr)hImg);
			                if (error != 0)
				                Img.ImgFileUnlink(hImg);

			                Img.ImgFileWrite(hImg, BelravelImage.Handle);
			                error = Img.ImgFileGetLastError((IntPtr)hImg);
			                if (error != 0)
				                Img.ImgFileUnlink(hImg);
			                Img.ImgFileClose(hImg);
			                bmp = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(AdjustPath(this.model.Url) + ".jpg");
		                }
	                }
	                catch (Exception)
	                {
					}
				}
				return bmp;
			}
		}

		/// <summary>
		/// Null until PrepareImage has marked the view model Ready.
		/// </summary>
		public System.Windows.Media.ImageSource Thumb
		{
			get
			{
				if (IsReady == false)
				{
					return null;
				}

				return this.thumb;
			}
		}

		/// <summary>
		/// The private setter raises a notification; CreateBELRAVELDocument and Clone assign it,
		/// RefreshBELRAVELDocument clears it.
		/// </summary>
		public IDocument BELRAVELDocument
		{
			get
			{
				return this.belravelDocument;
			}
			private set
			{
				this.belravelDocument = value;
				base.SendPropertyChanged("BELRAVELDocument");
			}
		}
		#endregion

		#region Event Handlers

        public void Delete()
        {
            Document.Remove(this);
        }

        /// <summary>
        /// Needs a finished thumbnail (Ready state) and the document's consent.
        /// </summary>
        public bool CanDelete()
		{
			return State == ViewModelState.Ready && Document.CanRemove (this);
		}

		public bool CanRotateLeft()
		{
			return this.IsReady;
		}

		/// <summary>
		/// C# remainder keeps the sign: 0 goes to -90, -180, -270, then -360 % 360 gives 0.
		/// </summary>
		public void RotateLeft()
		{
			int angle = this.Angle + -90;
			this.Angle = angle % 360;
		}

		public bool CanRotateRight()
		{
			return this.IsReady;
		}

		/// <summary>
		/// 270 + 90 = 360, and 360 % 360 brings it back to 0.
		/// </summary>
		public void RotateRight()
		{
			int angle = this.Angle + 90;
			this.Angle = angle % 360;
		}
		#endregion

		#region Internal Stuff

		internal ImageSource Model
		{
			get { return this.model; }
			set { this.model = value; }
		}

		/// <summary>
		/// The constructor gives the clone a new Guid; the object initializer then copies the angle
		/// and the BELRAVEL document reference through the notifying setters.
		/// </summary>
		internal BusinessImage Clone (BusinessDocument document)
		{
			ImageSource model = this.CloneModel ();

			var result = new BusinessImage(Services, document, model, scv)
				{
					BELRAVELDocument = this.BELRAVELDocument,
					Angle = this.Angle,
				};

			return result;
		}

		/// <summary>
		/// Wraps the node returned by the pool's ImportNode in a new ImageSource bound to the same
		/// data pool.
		/// </summary>
		internal ImageSource CloneModel ()
		{
			var pool = Model.OwnerDataPool;
			return new ImageSource (pool, pool.ImportNode (Model).InnerXmlNode );
		}

        /// <summary>
        /// When the home path annotation is set, looks for a file with the same name in the
        /// annotation's directory and returns it only if it exists. Example: "C:\in\a.tif" with
        /// annotation "D:\job\flow.xml" gives "D:\job\a.tif" if that file exists; otherwise, or if
        /// Combine throws, the path comes back unchanged.
        /// </summary>
        internal string AdjustPath(string path)
        {
            if ( string.IsNullOrEmpty(path) ||
                Model == null ||
                string.IsNullOrEmpty(FlowDataProvider.GetHomePathAnnotation(Model.OwnerDataPool).Value))
                return path;

            String fileName = System.IO.Path.GetFileName(path);
            String homepath = System.IO.Path.GetDirectoryName(FlowDataProvider.GetHomePathAnnotation(Model.OwnerDataPool).Value);

            try
            {
                String combinedPath = System.IO.Path.Combine(homepath, fileName);
                if ( System.IO.File.Exists(combinedPath) )
                    return combinedPath;
            }
            catch (Exception)
            {
            }

            return path;
        }
        #endregion

        #region ConstructionStrategy

        /// <summary>
        /// Queued by OnActivated. Returns early when the document has image errors or the thumbnail
        /// is ready. If the file is missing, the state stays Working, so the commands gated on
        /// readiness stay disabled.
        /// </summary>
        protected void PrepareImage(object state)
        {
            if (Document.ImageErrors)
            {
                return;
            }
            if (IsReady == true)
            {
                return;
            }
            State = ViewModelState.Working;

            IntPtr hDC = GetDC(IntPtr.Zero);

            if (!System.IO.File.Exists(AdjustPath(model.Url)))
            {
                ReleaseDC(IntPtr.Zero, hDC);
                return;
            }

            Image image = new Image(AdjustPath(model.Url));

            // The scaled HBITMAP is made in ImageConvert's constructor, so the full-size image can
            // be disposed straight away.
            ImageConvert thumbConvert = new ImageConvert(image, 400, hDC);
            image.Dispose();
            image = null;

            // The rest runs at ApplicationIdle on the dispatcher because it creates the WPF image
            // source and raises UI notifications.
            ConstructionStrategy.BeginInvoke(
                Dispatcher,
                DispatcherPriority.ApplicationIdle,
                new ThreadStart(
                    delegate
                    {
                        // Checked again because another image may have reported an error while
                        // this callback waited.
                        if (Document.ImageErrors)
                        {
                            ReleaseDC(IntPtr.Zero, hDC);
                            return;
                        }
                        try
                        {
                            thumb = thumbConvert.GetImageSource();
                        }
                        catch (Exception _exp)
                        {
                            ReleaseDC(IntPtr.Zero, hDC);
                            // ReportImageError sets the shared flag, so only the first failing
                            // image shows a message.
                            ReportImageError(Lorvidex.Data.Properties.Resources.ErrorLoadingImage + _exp.Message);
                            return;
                        }
                        thumbConvert.Dispose();

                        // Ready turns on Thumb and CanDelete; the three commands are re-evaluated
                        // because their can-execute checks depend on this state.
                        State = ViewModelState.Ready;
                        base.SendPropertyChanged("Path");
                        base.SendPropertyChanged("Thumb");
                        base.SendPropertyChanged("Image");
                        this.RotateLeftCommand.RaiseCanExecuteChanged();
                        this.RotateRightCommand.RaiseCanExecuteChanged();
                        this.DeleteCommand.RaiseCanExecuteChanged();
                    }
                )
            );
            ReleaseDC(IntPtr.Zero, hDC);
        }

        /// <summary>
        /// Skips preparation entirely once the document has recorded an image error.
        /// </summary>
        protected override void OnActivated()
        {
            if (Document.ImageErrors)
            {
                return;
            }
            ConstructionStrategy.QueueUserWorkItem(new WaitCallback(PrepareImage));
            base.OnActivated();
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
        }

        #region BELRAVEL MAGIC ;)
        /// <summary>
        /// Wraps a GDI HBITMAP of a scaled copy of an image; the handle lives until Dispose calls
        /// DeleteObject.
        /// </summary>
        internal class ImageConvert
        {
            private readonly Image image;
            private readonly IntPtr thePtr;
            private ITrace trace;

            [DllImport("gdi32", EntryPoint = "DeleteObject")]
            public static extern int DeleteObject(IntPtr ptr);
            
            [DllImport("img", EntryPoint = "ImgDataCreateBitmap", CharSet = CharSet.Ansi)]
            public static extern IntPtr ImgDataCreateBitmap(IntPtr ptr, IntPtr ptr2, IntPtr dc);

            public ImageConvert(Image image, int size, IntPtr dc)
            {
                this.image = image;
                this.trace = TraceManager.GetTracer(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

                // transform the image so that we get a smaller copy
                ImgTrafoPar par = new ImgTrafoPar();
                Img.ImgTrafoReset(out par);

                // The size is turned into pixels with the horizontal resolution; only a target
                // width is set, and FitHeight is 0.
                int pxSize = image.MetricToPixel(size, image.XResolution);

                // set the desired size
                par.FitWidth = pxSize;
                par.FitHeight = 0;
                // A 1-bit image gives an 8-bit transformed copy.
                if ( image.BitsPerPixel == 1 )
                    par.BitsPerPixel = 8;

                Image m = new Image(); // no need for file
                // hr - copy transformed image to m
                int hr = Img.ImgDataTransform(m.Handle, image.Handle, ref par);

                // If making the bitmap fails, the error is logged with the transform's return
                // code. If the copy's width is also unreadable, the exception is rethrown and
                // leaves PrepareImage; otherwise construction completes with a zero handle.
                try
                {
                    // create the HBITMAP
                    thePtr = ImgDataCreateBitmap(m.Handle, IntPtr.Zero, dc);
                }
                catch (Exception exp)
                {
                    trace.WriteError("Error creating image bitmap rc=" + hr.ToString() + "  " + exp.Message);
                    // throw if image is broken
                    try
                    {
                        m.Width.ToString();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Image width not accessible");
                        trace.WriteError("Image width not accessible");
                        throw;
                    }
                }

                // Only the temporary copy is disposed here; the HBITMAP made from it stays owned
                // by this instance.
                m.Dispose();
            }

            /// <summary>
            /// Creates an Image source from the HBITMAP.
            /// </summary>
            public System.Windows.Media.ImageSource GetImageSource()
            {
                System.Windows.Media.ImageSource _source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                            thePtr,
                                            IntPtr.Zero,
                                            System.Windows.Int32Rect.Empty,
                                            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

                return _source;
            }

            /// <summary>
            /// Clean up resources.
            /// </summary>
            public void Dispose()
            {
                // DeleteObject returns zero on failure, which is only logged.
                if (DeleteObject(thePtr) == 0)
                {
                    trace.WriteError("Cannot release image handle");
                }
            }
        }
        #endregion
        #endregion

        #region create XmlExtractionResult entries for locations

        /// <summary>
        /// Clears the current document and queues a rebuild only for the selected image; while
        /// ImageErrors is set it stays null.
        /// </summary>
        internal void RefreshBELRAVELDocument()
        {
            BELRAVELDocument = null;

            if (Document.ImageErrors)
            {
                return;
            }
            if (this.IsSelected)
                ConstructionStrategy.QueueUserWorkItem(new WaitCallback(this.CreateBELRAVELDocument));
        }

        /// <summary>
        /// Builds the BELRAVEL document from this page's extraction XML and the saved image bytes.
        /// When the XML has an index node, OCR entries for field locations are appended to it
        /// first, so the provider receives the changed XML.
        /// </summary>
        protected void CreateBELRAVELDocument (object state)
		{
			// A document that already exists is kept. RefreshBELRAVELDocument sets it to null to force
			// a rebuild.
			if (belravelDocument != null)
				return;

			// Without an extraction result no document is built and BELRAVELDocument stays null.
			XmlDocument extractionResult = Document.Root.DataContext.Model.GetExtractionResult (this.model);
			if (extractionResult == null)
				return;

			int cnt = 0;

			XmlNode indexNode = extractionResult.SelectSingleNode("/drabetix/result/index");
			if (indexNode != null)
			{
				DrabeTixFulltextData fulltext = new DrabeTixFulltextData();
				fulltext.LoadContentFromDrabeTixExtractionXmlDocument (extractionResult);
				fulltext.SourceNames.Add (this.model.Url);

				foreach (BusinessField field in Document.Fields)
				{
					SetBelravelLocations(field, fulltext, extractionResult, indexNode, ref cnt);
				}

				// Only the fields of the first row of each invoice table contribute locations.
				foreach (var itf in Document.InvoiceTableFields)
				{
					if (itf.InvoiceTableRows != null && itf.InvoiceTableRows.Count > 0)
					{
						foreach (BusinessField field in itf.InvoiceTableRows[0].Fields)
						{
							SetBelravelLocations(field, fulltext, extractionResult, indexNode, ref cnt);
						}
					}
				}
			}
			ISCEProvider belravelProvider = Services.Resolve<ISCEProvider>();
			try
			{
				if (Document.ImageErrors)
				{
					return;
				}
				MemoryStream ms = new MemoryStream();
				BelravelImage.Save(ms);
				BELRAVELDocument = belravelProvider.CreateDocument(extractionResult, ms.ToArray());
            }
            catch (Exception _exp)
            {
                ReportImageError(Lorvidex.Data.Properties.Resources.ErrorLoadingImage + _exp.Message);                
                return;
			}

			// LocationCount is the number of OCR entries added, e.g. one field adding 2 and
			// another 1 gives "3".
			if (cnt > 0 && BELRAVELDocument.XmlElement != null)
				BELRAVELDocument.XmlElement.InnerElement.SetAttribute ("LocationCount", cnt.ToString ());
		}

		/// <summary>
		/// Handles only XmlBusinessField instances whose output field enables highlighting. Each
		/// found location that does not match the field's own zone becomes an "ocr" element with
		/// value, box, state and name. The counter n counts only appended entries: for field
		/// "Total" with locations A (same as the zone), B and C, the names are "::Total_1" and
		/// "::Total_2".
		/// </summary>
		private void SetBelravelLocations(BusinessField field, DrabeTixFulltextData fulltext, XmlDocument extractionResult, XmlNode indexNode, ref int locationCount)
		{
			var xfield = field as XmlBusinessField;
			if (xfield == null)
			{
				return;
			}
			if (xfield.OutputField.AutomationProperties.EnableHighlighting == false)
			{
				return;
			}

			int n = 1;

			Location[] locations = field.GetLocations (fulltext);
			if (locations != null &&
				locations.Length > 0)
			{
				foreach (Location location in locations)
				{
					if (CheckLocation(field, location) == false)
					{
						XmlElement el = extractionResult.CreateElement("ocr");
						XmlElement val = extractionResult.CreateElement("value");
						val.InnerText = location.Value;
						XmlElement box = extractionResult.CreateElement("box");
						// Box text is "left top width height" of the location zone.
						box.InnerText = String.Format("{0} {1} {2} {3}", location.Zone.Left, location.Zone.Top, location.Zone.Width, location.Zone.Height);
						XmlElement state = extractionResult.CreateElement("state");
						state.InnerText = "ok";
						XmlElement name = extractionResult.CreateElement("name");
						name.InnerText = String.Format("::{0}_{1}", field.Name, n++);

						el.AppendChild(val);
						el.AppendChild(box);
						el.AppendChild(state);
						el.AppendChild(name);

						indexNode.AppendChild(el);
						locationCount++;
					}
				}
			}
		}

		/// <summary>
		/// True only when X, Y, Width and Height all lie within tolerance. The field zone values
		/// are rounded with Convert.ToInt32 (to nearest, ties to even, so 10.5 gives 10).
		/// </summary>
		private bool CheckLocation(BusinessField field, Location location)
		{
			if (field == null || location == null)
			{
				return false;
			}

			if (CheckLocationSame (Convert.ToInt32(field.Zone.X), location.Zone.X))
			{
				if (CheckLocationSame(Convert.ToInt32(field.Zone.Y), location.Zone.Y))
				{
					if (CheckLocationSame(Convert.ToInt32(field.Zone.Width), location.Zone.Width))
					{
						if (CheckLocationSame(Convert.ToInt32(field.Zone.Height), location.Zone.Height))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Strictly below 5: 100 and 104 match, 100 and 105 do not.
		/// </summary>
		private bool CheckLocationSame(int x, int y)
		{
			if (Math.Abs (x - y) < 5)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region selection

		/// <summary>
		/// Returns the multi selection flag.
		/// </summary>
		public bool IsMultiSelected
		{
			get { return this.isMultiSelected; }
			set
			{
				// An unchanged value neither notifies the document nor raises a property change.
				if (value == isMultiSelected)
					return;

				this.isMultiSelected = value;
				Document.OnImageMultiSelectionChanged (this);

				this.SendPropertyChanged ("IsMultiSelected");
			}
		}

		public ISelectionScope SelectionScope
		{
			// There is only one ISelectionScope in a BusinessDocument. 
			// The ISelectionScope is responsible for selecting documents.
			// Therefore we ask the container here.
			get { return Services.Resolve<ISelectionScope> ("ImageSelectionScope"); }
		}

		/// <summary>
		/// Returns true if the view model is selected. 
		/// </summary>
		public bool IsSelected
        {
            // Throws NotSupportedException when the container has no named scope.
            get
            {
                ISelectionScope selectionScope = SelectionScope;
                if (selectionScope == null)
                    throw new NotSupportedException();

                return selectionScope.IsSelectedItem(this);
            }
            // Selects or deselects through the scope. Selecting also builds the BELRAVEL document
            // if there is none and may start an on-demand download. The property change and the
            // scroll request follow only when the scope reports a change. The navigation commands
            // are re-evaluated either way.
            set
            {
                ISelectionScope selectionScope = SelectionScope;
                if (selectionScope == null)
                    throw new NotSupportedException();

                bool changed = value
                    ? selectionScope.SelectItem(this)
                    : selectionScope.DeselectItem(this);

                if (value)
                {
                    OnSelected();
                }

                // Downloads only for a selected web image whose page number has no entry in
                // ImageDownloaded.
                if (this.IsSelected && (!String.IsNullOrEmpty(this.PageNumber)) && (SapConnectorValidation.isWebImage) && (!String.IsNullOrEmpty(this.PageNumber)) && SapConnectorValidation.ImageDownloaded.Where(x => x.PageNo == Convert.ToInt32(this.PageNumber)).FirstOrDefault() == null)
                {
                    DownloadImageByOndemand(Convert.ToInt32(this.PageNumber));
                }

                if (changed)
                {
                    base.SendPropertyChanged("IsSelected");
                    ScrollIntoView();
                }
                if (value)
                {
                    OnSelected();
                }
                Document.NextImageCommand.RaiseCanExecuteChanged();
                Document.PreviousImageCommand.RaiseCanExecuteChanged();
                Document.FirstImageCommand.RaiseCanExecuteChanged();
                Document.LastImageCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Runs only while fewer images than thumbnails are downloaded, a registration id is set
        /// and this page is missing. The batch start is pageno with 5 passed alongside: pages 1 to
        /// 5 give 0 and are skipped; 6 to 10 give 5; 11 to 15 give 10. The extra check reads the
        /// model's page number, not the parameter.
        /// </summary>
        public void DownloadImageByOndemand(Int32 PageNumber)
        {
            if (SapConnectorValidation.ThumbnailDownloaded != null && SapConnectorValidation.ImageDownloaded != null && SapConnectorValidation.ImageDownloaded.Count() != SapConnectorValidation.ThumbnailDownloaded.Count() && Convert.ToInt32(PageNumber) > 0)
            {
                int intimageid = 0;
                // Multiples of 5 are moved into the group below: page 10 gives (11 / 5) - 1 = 1,
                // so pageno 5; page 7 gives 7 / 5 = 1, also 5.
                if (Convert.ToInt32(PageNumber) % 5 == 0)
                {
                    intimageid = (Convert.ToInt32(PageNumber) + 1) / 5 - 1;
                }
                else
                {
                    intimageid = Convert.ToInt32(PageNumber) / 5;
                }
                int pageno = intimageid * 5;
                if (pageno > 0 && SapConnectorValidation.ImageDownloaded != null && !String.IsNullOrEmpty(SapConnectorValidation.regid) && !SapConnectorValidation.ImageDownloaded.Any(x => x.PageNo.ToString() == PageNumber.ToString()))
                {
                    if (ImageSource.PageNumber > 5)
                    {
                        DataSet dataSet = scv.GetIamgeOrFullText(SapConnectorValidation.regid, true, true, 5, pageno);
                        DataTable dtDtat = dataSet.Tables[0] == null ? null : dataSet.Tables[0];
                        DataTable ocrDtat = dataSet.Tables[1] == null ? null : dataSet.Tables[1];
                        if (dtDtat != null && dtDtat.Rows.Count > 0 && ocrDtat != null && ocrDtat.Rows.Count > 0)
                        {
                            // Both tables are saved before the document reloads its images and
                            // selects the downloaded page by number.
                            scv.SaveToTempFolder(dtDtat, scv.docDirectory, false);
                            scv.SaveToTempFolder(ocrDtat, scv.docDirectory, false);
                            Document.RefreshImages(PageNumber);
                            Document.SelectDownloadedImage(PageNumber.ToString());
                        }
                    }
                }
            }
        }
        protected override void OnTerminating()
		{
			// Cleared first so the document is told about the multi-selection change while the
			// image is still alive.
			IsMultiSelected = false;
			this.thumb = null;
			ConstructionStrategy.DoTerminating(this);
			base.OnTerminating();
            if (belravelImage != null)
                belravelImage.Dispose();
		}

		/// <summary>
		/// This method is called when the instance is selected.
		/// </summary>
		protected virtual void OnSelected()
		{
			// A document that already exists means the selection work was done before.
			if (belravelDocument != null)
				return;

			RefreshBELRAVELDocument();
			Document.RefreshImageCache();
		}

        #endregion

        public event System.EventHandler<System.EventArgs> RequestScrollIntoView;
        /// <summary>
        /// Raised only when a selection change actually happened.
        /// </summary>
        private void ScrollIntoView()
        {
            if (RequestScrollIntoView != null)
            {
                RequestScrollIntoView (this, new EventArgs());
            }
		}

		/// <summary>
		/// Runs once per document: the flag set here stops thumbnail preparation and document
		/// building for every image. It shows the message, then passes it with 1 to the
		/// application's RejectInternalStop.
		/// </summary>
		private void ReportImageError(String message)
		{
			if (Document.ImageErrors)
			{
				return;
			}
			Document.ImageErrors = true;
			MessageBox.Show(message, Lorvidex.Data.Properties.Resources.ImageError, MessageBoxButton.OK, MessageBoxImage.Hand);
			(Document.Root.Application as BusinessApplication).RejectInternalStop(message, 1);
		}

		#region IDisposable Members

		/// <summary>
		/// Dispose all resources.
		/// </summary>
		public void Dispose()
		{
			// Releases owned resources, then drops the model and thumbnail references, which
			// Dispose(bool) leaves alone.
			this.Dispose (true);

			this.model = null;
			this.thumb = null;

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Owned objects are disposed only when called from Dispose; the finalizer path just drops
		/// the references.
		/// </summary>
		public virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.belravelImage != null)
					this.belravelImage.Dispose();

				if (this.bmp != null)
					this.bmp.Dispose();
			}

			this.bmp = null;
			this.belravelDocument = null;
			this.belravelImage = null;
		}

		/// <summary>
		/// Passes false so owned objects that may already be finalized are not touched.
		/// </summary>
		~BusinessImage()
		{
			this.Dispose (false);

			this.model = null;
			this.thumb = null;
		}
		#endregion
	}
}
