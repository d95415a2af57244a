/*
 * Keeps a page's named attributes in one Hashtable whose values are int, string, bool or IPageAttr
 * objects. It writes them to XML and reads them back as PageAttr elements tagged with the value's
 * type name. Reads and writes go through the indexer inside ItemActivatorRead or
 * ItemActivatorModify scopes, and a failed write marks the transaction for rollback. Grouping,
 * text imprinting onto the Image attribute and scan details from the ATTRIBUTES binary are all
 * built on that store. RawBytesContainer, kept under the key "RawBytes", holds raw image bytes in
 * memory until it is serialized and afterwards reads them from the image stream named by its
 * UniqueID.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Globalization;
using System.Diagnostics;

using Nordaza.Clients.CommonLibrary;
namespace Nordaza.Scan.DocumentModel
{
	public class Page : IPersistableItemXmlImpl, IPage, IPageAttrOwner, IAttrOwner
	{
		/// <summary>
		/// Null until InternalAlloc and again after InternalFree; InternalIsLoaded reports the page
		/// as loaded exactly when this is non-null.
		/// </summary>
		private Hashtable m_Items;

		public Page(IStockInternals internals, long uniqueID) : base(internals, uniqueID)
		{
			m_Items = null;
		}


		/// <summary>
		/// Tells every IPersistableItem value that it was removed, inside a remove activator, then
		/// bumps the static counter that RemoveCount exposes.
		/// </summary>
		internal void RemovePage()
		{
			using (new ItemActivatorRemove(this))
			{
				foreach(object obj in m_Items.Values)
				{
					if(obj is IPersistableItem)
					{
						((IPersistableItem)obj).Removed();
					}
				}
			}

			m_RemoveCount++;
		}


		/// <summary>
		/// Returns the container stored under "RawBytes", creating and storing one with a new ID if
		/// none exists. It writes m_Items directly rather than through the indexer, so this path
		/// sends no page-changed notification and makes no SetOwner call.
		/// </summary>
		RawBytesContainer GetOrCreateRawBytesContainer()
		{
			RawBytesContainer rawBytesContainer = (RawBytesContainer)m_Items["RawBytes"];
			if(rawBytesContainer == null)
			{
				using (new ItemActivatorModify(this))
				{
					rawBytesContainer = m_Internals.CreateObject(typeof(RawBytesContainer), UniqueIDGenerator.NewID ) as RawBytesContainer;
					m_Items["RawBytes"] = rawBytesContainer;
				}
			}

			return rawBytesContainer;
		}

		/// <summary>
		/// Tests only for the key, so GetRawBytes and GetRawImage can return null without creating
		/// an empty container.
		/// </summary>
		internal bool HasRawBytes()
		{
			if(m_Items.ContainsKey("RawBytes"))
				return true;
			return false;
		}

		internal byte[] GetRawBytes()
		{
			if(HasRawBytes())
				return GetOrCreateRawBytesContainer().GetRawBytes();
			return null;
		}

		internal void SetRawBytes(byte[] rawBytes)
		{
			GetOrCreateRawBytesContainer().SetRawBytes( rawBytes);
		}

		internal XImaging.XImage GetRawImage()
		{
			if(HasRawBytes())
				return GetOrCreateRawBytesContainer().GetRawImage();
			return null;
		}

		/// <summary>
		/// Deletes the container's image stream first, then clears the key through the indexer,
		/// which removes it and raises the page-changed notification.
		/// </summary>
		internal void ClearRawBytes()
		{
			RawBytesContainer rawBytesContainer = (RawBytesContainer)m_Items["RawBytes"];
			if(rawBytesContainer != null)
			{
				rawBytesContainer.ClearRawBytess();
				this["RawBytes"] = null;
			}
		}


		/// <summary>
		/// Writes one PageAttr element per entry, with Name and Type attributes; Type holds the
		/// full type name, for example System.Int32. A primitive value becomes the element text,
		/// with a bool written as True or False. Any other value is cast to IPageAttr and writes
		/// its UniqueID attribute and its own section. Exceptions are logged and not rethrown.
		/// </summary>
		protected override void InternalSerialize(XmlWriter writer)
		{
			try
			{
				writer.WriteStartElement("Page");

				foreach(DictionaryEntry entry in m_Items)
				{
					writer.WriteStartElement("PageAttr");
					writer.WriteAttributeString("Name", (string)entry.Key);
					if(typeof(string) == entry.Value.GetType())
					{
						writer.WriteAttributeString("Type", typeof(string).ToString());
						writer.WriteString((string)entry.Value);
					}
					else if(typeof(int) == entry.Value.GetType())
					{
						writer.WriteAttributeString("Type", typeof(int).ToString());
						writer.WriteString(((int)entry.Value).ToString());
					}
					else if(typeof(bool) == entry.Value.GetType())
					{
						writer.WriteAttributeString("Type", typeof(bool).ToString());
						writer.WriteString(((bool)entry.Value).ToString());
					}
					else
					{
						writer.WriteAttributeString("Type", entry.Value.GetType().ToString());
						IPageAttr attr = (IPageAttr)entry.Value;
						writer.WriteAttributeString("UniqueID", attr.SectionUniqueID);
						attr.SectionSerialize(writer);
					}
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
			catch(Exception ex)
			{
				Trace.WriteLine("InternalSerialize-Page: " + ex.Message, "2.LOGSEV");
			}
		}

		/// <summary>
		/// Reads back the format written by InternalSerialize, returning false unless the first
		/// node is Page. Primitive values are parsed from the following text node. Any other type
		/// is resolved by its full name and looked up by UniqueID, then gets this page as owner
		/// before reading its section. Objects that are not found are skipped, and exceptions are
		/// logged while true is still returned.
		/// </summary>
		protected override bool InternalDeserialize(XmlReader reader)
		{
			try
			{
				reader.Read();
				if(reader.Name != "Page")
					return false;

				while(reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "PageAttr")
					{
						reader.MoveToAttribute("Name");
						string name = reader.Value;

						reader.MoveToAttribute( "Type");
						string pageAttrType = reader.Value;
						if(pageAttrType == typeof(string).ToString())
						{
							reader.Read();
							m_Items[name] = reader.Value;
							continue;
						}
						if(pageAttrType == typeof(int).ToString())
						{
							reader.Read();
							m_Items[name] = Int32.Parse(reader.Value);
							continue;
						}
						if(pageAttrType == typeof(bool).ToString())
						{
							reader.Read();
							m_Items[name] = Boolean.Parse(reader.Value);
							continue;
						}

						reader.MoveToAttribute( "UniqueID");
						long pageAttrUniqueID = long.Parse(reader.Value);

						// Type.GetType with a name that has no assembly part finds only types in
						// the calling assembly or mscorlib. An unresolved name throws, which ends
						// the loop through the outer catch.
						IPageAttr pageAttr = m_Internals.FindObject( Type.GetType( pageAttrType, true), pageAttrUniqueID) as IPageAttr;
						if(pageAttr == null)
						{
							Trace.WriteLine("InternalDeSerializePage: attr == null", "2.LOGSEV");
							continue;
						}

						pageAttr.SetOwner( this);

						pageAttr.SectionDeserialize(reader);
						m_Items[name] = pageAttr;
		
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine("Internal  DeSerialize-Page: " + ex.Message, "2.LOGSEV");
			}
			return true;
		}

		protected override void InternalFree()
		{
			m_Items = null;
		}

		protected override void InternalAlloc()
		{
			m_Items = new Hashtable();
		}

		protected override bool InternalIsLoaded()
		{
			return m_Items != null;
		}

		#region IOpenedPage Members
		public long PersistentUID
		{
			get
			{
				return UniqueID;
			}
		}

		/// <summary>
		/// The getter returns null for unknown names. The setter removes the name on null, and
		/// notifies only if the name was present. Other values must be exactly int, string or bool,
		/// or implement IPageAttr, so a long, for example, is rejected. Any failure, that rejection
		/// included, marks the transaction for rollback and is rethrown wrapped in
		/// ApplicationException.
		/// </summary>
		public object this [string name]
		{
			get
			{
				using (new ItemActivatorRead(this))
					return m_Items[name];
			}
			set
			{
				using (new ItemActivatorModify(this))
				{
					try
					{
						if(null == value)
						{
							if(m_Items.ContainsKey(name))
							{
								m_Items.Remove(name);
								m_Internals.NotifyPageChanged(this);
							}
						}
						else
						{
							Type type = value.GetType();
							IPageAttr pageAttr = value as IPageAttr;
							if(type != typeof(int) && type != typeof(string) && type != typeof(bool) && pageAttr == null)
								throw new System.ArgumentException("New value must be int, string, bool or specialization of IPageAttr");

							m_Items[name] = value;
							m_Internals.NotifyPageChanged(this);
							if(null != pageAttr)
							{
								pageAttr.SetOwner(this);
							}
						}
					}
					catch (Exception e)
					{
						m_Internals.MarkForRollback();
						throw new ApplicationException("this[]-set failed", e);
					}
				}
			}
		}

		/// <summary>
		/// get all attribute names. if a type is specified, only the attributes containing
		/// a type specific value are returned
		/// </summary>
		public string[] GetAttrNames(System.Type type)
		{
			using (new ItemActivatorRead(this))
			{
				System.Collections.Specialized.StringCollection names = new System.Collections.Specialized.StringCollection();
				foreach(DictionaryEntry entry in m_Items)
				{
					// Matches the exact type only: values of a subclass of type are not returned.
					if(null == type || entry.Value.GetType() == type)
						names.Add((string)entry.Key);
				}
				string[] result = new string[names.Count];
				names.CopyTo(result, 0);
				return result;
			}
		}
		#endregion

		#region IPrivateImpl_Page Members

		#region Image ATTRIBUTE
		public IAttrImage Image
		{
			get
			{
				return (IAttrImage)this["Image"];
			}
			set
			{
				this ["Image"] = value;
			}
		}
		#endregion

		#region Grouping
		/// <summary>
		/// get whether the page is in specified group or not
		/// groups are represented by custom attributes
		/// </summary>
		public bool IsInGroup(string groupID)
		{
			// Any value implementing IAttrBookmark counts here, whereas GetGroups lists only
			// values whose type is exactly AttrBookmark.
			return this[groupID] is IAttrBookmark;
		}

		/// <summary>
		/// add page to a group
		/// </summary>
		public void AddToGroup(string groupID)
		{
			using (new ItemActivatorRead(this))
			{
				// Creates a bookmark only when the name holds none, so a value of another type
				// under groupID is replaced. The indexer setter opens its own modify activator
				// inside this read scope.
				if(!(this[groupID] is IAttrBookmark))
				this[groupID] = m_Internals.CreateObject(typeof ( AttrBookmark), UniqueIDGenerator.NewID) as IAttrBookmark;
			}
		}

		/// <summary>
		/// removed page from a group
		/// </summary>
		public void RemoveFromGroup(string groupID)
		{
			this[groupID] = null;

			// The quality group is also mirrored as a QualityMarker flag in the ATTRIBUTES binary,
			// so that flag is set to false too. Nothing more happens if there is no binary or
			// SetAttribute does not return a byte array.
			if (String.Compare(groupID, "marker:quality", true, CultureInfo.InvariantCulture) == 0)
			{
				// Remove quality marker from attached binary data
				AttrBinary data = this["ATTRIBUTES"] as AttrBinary;
				if (data == null)
					return;	// no attached binary data

				byte[] attributes = AttributesWrapper.SetAttribute(data.Data, "QualityMarker", false) as byte[];
				if (attributes == null)
					return;	// failed to remove attribute

				data.Data = attributes;
			}
		}

		/// <summary>
		/// get all documents in some group
		/// </summary>
		public string[] GetGroups()
		{
			return GetAttrNames(typeof (AttrBookmark));
		}

		#endregion

		#region Text imprinting

		/// <summary>
		/// Draws text onto the picture of the Image attribute and stores the result as a new
		/// XImage. Indexed 1-bit and 8-bit images are first redrawn into a 24-bit bitmap, because
		/// GDI+ cannot create a Graphics object on an indexed pixel format. A 1-bit source is
		/// cloned back to 1-bit afterwards, while an 8-bit source stays 24-bit. Null image data is
		/// logged and leaves the page unchanged.
		/// </summary>
		public void ImprintText(string text, int orientation, int position, int offsetX, int offsetY)
		{
			// Add a text to image
			IAttrImage image = (IAttrImage)this["Image"];
			XImaging.XImage ximg = image.Data;
			
			// original bitmap
			System.Drawing.Bitmap original = null;	
			// new bitmap
			System.Drawing.Bitmap bitmap = null;		
			// bitmap with high colors
			System.Drawing.Bitmap bitmapHigh = null;		
			try
			{
				if (null == ximg)
				{
					System.Diagnostics.Trace.WriteLine("ImprintText: ximg == null", "2.LOGSEV");
					return;
				}
				// convert XImage to bitmap
				original = ximg.ToBitmap();
				bitmap = original;

				// highcolor bitmap required?
				bool convertImage = false;
				switch (original.PixelFormat)
				{
					case  System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
					case  System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
						convertImage = true;
						// convert 1-color and 8-bit color bitmaps to 24 bit bitmaps
						bitmap = new System.Drawing.Bitmap(original.Width, original.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
						// preserve the resolution of the bitmap
						bitmap.SetResolution(original.HorizontalResolution, original.VerticalResolution);
						break;
				}
				// Add text to the bitmap
				AddTextToImage(ref bitmap, convertImage, original, text, orientation, position, offsetX, offsetY);
				// convert high color bitmap to 1-bit bitmap
				bitmapHigh = bitmap;
				if (convertImage)
				{
					if (original.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
					{
						bitmapHigh = bitmap.Clone(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), original.PixelFormat);
					}
				}
				// Create new XImage
				XImaging.XImage result = new XImaging.XImage(bitmapHigh); 
				// Save new image in page
				image.Data = result;
			}
			finally
			{
				// free all image resources
				if (null != original)
				{
					// bitmap may be the same object as original, and bitmapHigh the same as
					// bitmap; disposing an already disposed Bitmap again does no harm.
					original.Dispose();
					original = null;
				}
				if (null != bitmap)
				{
					bitmap.Dispose();
					bitmap = null;
				}
				if (null != bitmapHigh)
				{
					bitmapHigh.Dispose();
					bitmapHigh = null;
				}
			}
		}


		/// <summary>
		/// When convertImage is set, the original is first painted onto the blank 24-bit bitmap so
		/// the text lands on the page content. The font name and size come from the current user's
		/// registry, with Arial at 14 as defaults. A missing key makes OpenSubKey return null, and
		/// that or a value of the wrong type throws into the catch. Settings read before the
		/// failure are kept.
		/// </summary>
		private void AddTextToImage(ref System.Drawing.Bitmap bitmap, bool convertImage,
									System.Drawing.Bitmap originalBitmap,
									string text, int orientation, int position, int offsetX, int offsetY)
		{
			
			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			if (orientation == (int)ImprintOrientationType.Vertical)
			{
				format.FormatFlags = System.Drawing.StringFormatFlags.DirectionVertical;
			}

			using (System.Drawing.Graphics surface = System.Drawing.Graphics.FromImage(bitmap))
			{
				if (convertImage)
				{
					// convert original image
					surface.DrawImage(originalBitmap, 0, 0);
				}
				string fontName = "Arial";
				int fontSize = 14; // default size
				try
				{
					Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\ConfigurationSetting");
					// get imprint font name
					string fontNameEntry = (string)regkey.GetValue("S:ImprintFontName");
					if (String.IsNullOrEmpty(fontNameEntry) == false)
						fontName = fontNameEntry;
					// get imprint font size
					string fontSizeEntry = (string)regkey.GetValue("L:ImprintFontSize");
					if (String.IsNullOrEmpty(fontSizeEntry) == false)
					{
						int result = fontSize;
						if (Int32.TryParse(fontSizeEntry, out result))
						{
							fontSize = result;
						}
					}
				}
				catch {Trace.WriteLine("Invalid data for software imprinter font", "2.LOGSEV");}
				// If font not exists Arial font will be replaced
				using (System.Drawing.Font font = new System.Drawing.Font(fontName, (float)fontSize))
				{
					// GDI+ substitutes another family for an unknown font name, which shows up as
					// Name differing from OriginalFontName.
					if (font.Name != font.OriginalFontName)
					{
						// font substituted!
						string msg = String.Format("Configured imprinter font '{0}' does not exist. Using '{1}' instead.", font.OriginalFontName, font.Name);
						Trace.WriteLine(msg, "3.LOGSEV");
					}
					System.Drawing.PointF point = new System.Drawing.PointF(0, 0);
					System.Drawing.SizeF textSize = surface.MeasureString(text, font, point, format);
					// Default placement is the top-left corner at (offsetX, offsetY). Right and
					// Bottom measure from the opposite edge; for example, width 2480, text width
					// 300 and offsetX 20 with Right give x = 2160. Any other position value keeps
					// the plain offsets.
					float x = (float)offsetX;
					float y = (float)offsetY;
					// Both branches compute the same coordinates. Vertical orientation differs
					// only in the string format, which the measurement above already used.
					if (orientation == (int)ImprintOrientationType.Vertical)
					{
						switch(position)
						{
							case (int)ImprintPositionType.Right:
								x = bitmap.Width - textSize.Width - offsetX;
								break;
							case (int)ImprintPositionType.Bottom:
								y = bitmap.Height - textSize.Height - offsetY;
								break;
							case (int)ImprintPositionType.BottomRight:
								x = bitmap.Width - textSize.Width - offsetX;
								y = bitmap.Height - textSize.Height - offsetY;
								break;
						}
					}
					else
					{
						switch(position)
						{
							case (int)ImprintPositionType.Right:
								x = bitmap.Width - textSize.Width - offsetX;
								break;
							case (int)ImprintPositionType.Bottom:
								y = bitmap.Height - textSize.Height - offsetY;
								break;
							case (int)ImprintPositionType.BottomRight:
								x = bitmap.Width - textSize.Width - offsetX;
								y = bitmap.Height - textSize.Height - offsetY;
								break;
						}
					}

					System.Drawing.PointF pos = new System.Drawing.PointF(x, y);
					surface.DrawString(text, font, System.Drawing.Brushes.Black, pos, format);
				}
			}
		}

		#endregion

		#region Scan extended page attributes

		// accessing scan specific information, which are stored in the ATTRIBUTES section
		// of the page item

		public long ScanPageId
		{
			// Parses the ScanPageId entry of the ATTRIBUTES binary. It returns 0 when the binary
			// is absent, the entry is not a non-empty string, or the text is not a valid long.
			get
			{
				AttrBinary attr = this["ATTRIBUTES"] as AttrBinary;
				if(attr == null)
					return 0;

				string idAsString = AttributesWrapper.GetAttribute( attr.Data, "ScanPageId") as string;
				long tmpId = 0;
				if( idAsString != null && idAsString.Length > 0 && long.TryParse(idAsString, out tmpId))
					return tmpId;
				return 0;
			}
		}

		public long PageSide
		{
			// Same parsing as ScanPageId, applied to the PageSide entry, with 0 as the fallback.
			get
			{
				AttrBinary attr = this["ATTRIBUTES"] as AttrBinary;
				if(attr == null)
					return 0;

				string valueAsString = AttributesWrapper.GetAttribute( attr.Data, "PageSide") as string;
				long tmpId = 0;
				if( valueAsString != null && valueAsString.Length > 0 && long.TryParse(valueAsString, out tmpId))
					return tmpId;
				return 0;
			}
		}
		
		public string Filename
		{
			// Returns an empty string when there is no ATTRIBUTES binary, but null whenever
			// GetAttribute yields something other than a string.
			get
			{
				AttrBinary attr = this["ATTRIBUTES"] as AttrBinary;
				if(attr == null)
					return string.Empty;

				return AttributesWrapper.GetAttribute(attr.Data, "Filename") as string;
			}
		}
		#endregion

		/// <summary>
		/// Lets an owned attribute mark the page as modified; the only work done is entering and
		/// leaving a modify activator.
		/// </summary>
		public void SectionModified()
		{
			using (new ItemActivatorModify(this)) { }
		}

		/// <summary>
		/// Shared by all pages and only ever incremented, by RemovePage.
		/// </summary>
		private static int m_RemoveCount;

		/// <summary>
		/// allows page attributes to detect deserialization/removal
		/// </summary>
		public static int RemoveCount { get { return m_RemoveCount; } }
		#endregion
	}

	/// <summary>
	/// Image attribute that carries raw bytes instead of a decoded image. Bytes set through
	/// SetRawBytes stay in memory until InternalSerialize writes them and drops them. Later reads
	/// load the stream named by UniqueID from ImageStream2. Size, resolution and bit depth are
	/// filled in only by GetRawImage, while Data and Data_Raw return null and ignore assignments.
	/// </summary>
	class RawBytesContainer : IPersistableItemImpl, IPageAttr, IAttr, IAttrImage
	{
		IPageAttrOwner m_Owner;
		byte[] m_RawBytes;
		System.Drawing.Size m_size;
		int m_resolutionX;
		int m_resolutionY;
		int m_bitsPerSample;

		/// <summary>
		/// Static slots holding the last exception of each kind, shared by every instance; each
		/// operation resets its own slots on entry.
		/// </summary>
		private static Exception createImageException = null;
		private static Exception getStreamException = null;
		private static Exception readStreamException = null;
		private static Exception writeStreamException = null;

		public RawBytesContainer( IStockInternals internals, long uniqueID) : base(internals, uniqueID) 
		{
		}
		#region IRawBytesContainer Members

		public void SetRawBytes(byte[] rawBytes)
		{
			m_RawBytes = rawBytes;
		}
	

		internal void ClearRawBytess()
		{
			m_Internals.ImageStream2.DeleteStream( UniqueID.ToString());
		}

		/// <summary>
		/// Data that starts with %PDF, compared case-insensitively and only when longer than those
		/// four bytes, goes to the two-argument XImage constructor. Anything else goes to the
		/// byte-array constructor. Out-of-memory is reported to PersistentStock and rethrown; other
		/// exceptions are stored in createImageException and rethrown.
		/// </summary>
		internal XImaging.XImage GetRawImage()
		{
			createImageException = null;

			byte[] bytes = GetRawBytes();

			try
			{
				string pdfSignature = @"%PDF";

				bool isPDFData = false;
				if (bytes.Length > pdfSignature.Length)
				{
					// Check if signature is equal to "%PDF"
					string signature = System.Text.Encoding.ASCII.GetString(bytes, 0, pdfSignature.Length);
					if (String.Compare(pdfSignature, signature, StringComparison.OrdinalIgnoreCase) == 0)
					{
						isPDFData = true;
					}
				}

				XImaging.XImage bmpTemp;
				if (isPDFData)
                {
                    bmpTemp = new XImaging.XImage(bytes, null);
                }
				else
                {
                    bmpTemp = new XImaging.XImage(bytes);
                }

				// Get information about image
				m_size				= bmpTemp.Size;
				m_resolutionX		= bmpTemp.HorizontalResolution;
				m_resolutionY		= bmpTemp.VerticalResolution;
				m_bitsPerSample		= bmpTemp.BitsPerSample;
				
				return bmpTemp;

			}
			catch( OutOfMemoryException ex)
			{
				PersistentStock.ReportAllocationFailure(ex);

				throw;
			}
			catch( System.Exception ex)
			{
				createImageException = ex;

				throw;
			}
		}
		#endregion

		#region IPersistableItem Members

		/// <summary>
		/// A null buffer is written as zero bytes. The finally block drops the bytes even when the
		/// write fails, so GetRawBytes then reads them from storage.
		/// </summary>
		protected override void InternalSerialize(Stream stream)
		{
			getStreamException = null;
			writeStreamException = null;

			if (m_RawBytes==null)
			{
				m_RawBytes = new byte[0];
			}

			try
			{
				stream.Write( m_RawBytes, 0, (int) m_RawBytes.Length);
				stream.Flush();
			}
			catch( System.Exception ex)
			{
				writeStreamException = ex;
				throw;
			}
			finally
			{
				m_RawBytes = null;	// do not keep date in memory
			}
		}

		protected override bool InternalDeserialize(Stream stream)
		{
			return true;
		}

		protected override void InternalFree()
		{
		}

		protected override void InternalAlloc()
		{
		}

		protected override bool InternalIsLoaded()
		{
			// Always false, so the item never counts as loaded; GetRawBytes reads the stream each
			// time no unwritten bytes are held in memory.
			return false;	// items read stream are not unloaded
		}

		public override IPhysicalStorage Storage
		{
			get { return m_Internals.ImageStream2; }
		}
		#endregion

		#region IAttr Members

		/// <summary>
		/// Writes nothing into the page XML, because the bytes live in their own stream; the
		/// PageAttr element carries only Name, Type and UniqueID.
		/// </summary>
		void IAttr.SectionSerialize(XmlWriter writer)
		{
		}

		bool IAttr.SectionDeserialize(XmlReader reader)
		{
			return true;
		}

		string IAttr.SectionUniqueID
		{
			get	{ return UniqueID.ToString(); }
		}
		#endregion

		#region IPageAttr Members

		void IPageAttr.SetOwner(IPageAttrOwner owner)
		{
			m_Owner = owner;
		}
		#endregion

		#region IAttrImage Members


		public System.Drawing.Size Size
		{
			get
			{
				return m_size;
			}
		}

		public int ResolutionX
		{
			get
			{
				return m_resolutionX;
			}
		}

		public int ResolutionY
		{
			get
			{
				return m_resolutionY;
			}
		}

		public int BitsPerSample
		{
			get
			{
				return m_bitsPerSample;
			}
		}

		public int TimeStamp
		{
			get
			{
				return 0;
			}
		}

		public long UniqueIdentifier
		{
			get
			{
				return UniqueID;
			}
		}

		public XImaging.XImage Data
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public XImaging.XImage Data_Raw
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public int Marker
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public bool UseDualStream
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool ColorDataAvailable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns unwritten in-memory bytes first; otherwise it reads the whole stream in a single
		/// Read call. A missing stream gives null. Every exception ends in the outer handler, which
		/// stores it in getStreamException and returns null, out-of-memory included after it is
		/// reported.
		/// </summary>
		public byte[] GetRawBytes()
		{
			getStreamException = null;
			readStreamException = null;

			if (m_RawBytes != null)
				return m_RawBytes;

			try
			{
                
				using(Stream stream = m_Internals.ImageStream2.GetReadStream(UniqueID.ToString()))
				{
					
					if(null == stream)
						return null;

					try
					{
						int length = (int) stream.Length;
						byte[] bytes = new byte[length];
						stream.Read( bytes, 0, length);
						return bytes;
					}
					catch( OutOfMemoryException ex)
					{
						PersistentStock.ReportAllocationFailure(ex);

						throw;
					}
					catch( System.Exception ex)
					{
						readStreamException = ex;

						throw;
					}
				}
			}
			catch( System.Exception ex)
			{
				getStreamException = ex;
				return null;
			}
		}
		#endregion
	}

	
}
