namespace AlraVia.Cafe.Icons
{
	#region Using Directives

	using System;
	using System.IO;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	using AlraVia.Cafe.Util;

	#endregion
    
	/// <summary>
	/// Class for the Icon management
	/// </summary>
	public class IconManager
	{
		#region Fields for IconManager

		/// <summary>
		/// Store icons for quick access
		/// </summary>
		/// <remarks>Read in IconManager constructor</remarks>
		private Hashtable iconTable = new Hashtable();

		/// <summary>
		/// Store overlay icons for quick access
		/// </summary>
		/// <remarks>Read in IconManager constructor</remarks>
		private Hashtable overlayIconTable = new Hashtable();

		/// <summary>
		/// Store special lower overlay icons for quick access
		/// </summary>
		/// <remarks>Read in IconManager constructor</remarks>
		private Hashtable lowerOverlayIconTable = new Hashtable();

		#region ImageList Objects

		/// <summary>
		/// The image list object
		/// </summary>
		/// <remarks>Created on demand by GetImageList(false)</remarks>
		private CafeImageList imageList;

		/// <summary>
		/// The overlay image list object
		/// </summary>
		/// <remarks>Created on demand by GetImageList(true)</remarks>
		private CafeImageList overlayImageList;

		#endregion

		/// <summary>
		/// Warning message IKit icon for the status area
		/// </summary>
		private Icon statusBarIconWarning;

		/// <summary>
		/// Error message IKit icon for the status area
		/// </summary>
		private Icon statusBarIconError;

		/// <summary>
		/// Information message IKit icon for the status area
		/// </summary>
		private Icon statusBarIconInformation;

		/// <summary>
		/// Warning message IKit bitmap for the status area
		/// </summary>
		private Bitmap statusBarBitmapWarning;

		/// <summary>
		/// Error message IKit bitmap for the status area
		/// </summary>
		private Bitmap statusBarBitmapError;

		/// <summary>
		/// Information message IKit bitmap for the status area
		/// </summary>
		private Bitmap statusBarBitmapInformation;

		#endregion

		#region Win32 Stuff
		/// <summary>
		/// Field order and sequential layout must match the native ICONINFO structure, because
		/// GetIconInfo fills it by position.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct ICONINFO
		{
			public bool fIcon;
			public int xHotspot;
			public int yHotspot;
			public IntPtr hbmMask;
			public IntPtr hbmColor;
		}
         
		/// <summary>
		/// SetLastError lets a caller read the Win32 error through Marshal.GetLastWin32Error when
		/// DeleteObject returns false.
		/// </summary>
		[DllImport("gdi32.dll" , SetLastError=true)]
		private static extern bool DeleteObject( IntPtr hObject );

		/// <summary>
		/// GetIconInfo creates new GDI bitmaps for the mask and colour planes; the caller owns both
		/// handles and has to free them with DeleteObject.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool GetIconInfo(IntPtr hIcon, out ICONINFO piconinfo);
		#endregion
		
		#region IconManager Constructors
		
		/// <summary>
		/// Create Collections of standard IXcafe icons and overlays
		/// </summary>
		public IconManager()
		{
            // load all the icons in the .exe file resources. In the default case, we
            // need to get IXcafe.exe. We can do it by using Assembly.GetExecutingAssembly.
            // And we find which assembly is running, and get all the resources of this 
            // file, in this case for IXcafe.exe resources, the icons defined for IXcafe
            // will be fetched and put in overlayIconTable and iconTable

			// load all the icons
			ExtractIcons(Assembly.GetExecutingAssembly());

			// Initialize the STATUS BAR icons.
			InitStandardIcons();
		}

		/// <summary>
		/// Create Collections of standard IXcafe icons and overlays
		/// </summary>
        /// <param name="assemblyNames">assembly list used to load icons</param>
        public IconManager(ArrayList assemblyNames)
		{
            // In the case of input string array(list of initial of appliation including ixcafe, for example, "EM_IXCafeDefinition"), 
            // it means loading all the resources of the given assemblies, say the IXcafe, EM_IXcafeDefinition.
            // it means loading all the resources of the given assembly.
            foreach (string assemblyName in assemblyNames)
            {
                // Assembly.Load throws if a name cannot be resolved, which aborts the constructor
                // before InitStandardIcons runs.
                Assembly assembly = Assembly.Load(assemblyName);
                // Each assembly is added into the same tables, so a resource name found in two
                // assemblies makes Hashtable.Add throw; that is caught per resource and logged as
                // a warning.
                ExtractIcons(assembly);
            }
			
			// Initialize the STATUS BAR icons.
			InitStandardIcons();
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		~IconManager()
		{
			// Delete the Icons
			if (iconTable != null)
			{
				// Every value in these tables is a Bitmap, because ExtractIcons only ever adds
				// bitmaps, so the 'as' cast yields non-null.
				foreach (DictionaryEntry item in iconTable)
				{
					// Dispose the bitmap
					Bitmap bitmap = item.Value as Bitmap;
					bitmap.Dispose();
				}
			}

			if (overlayIconTable != null)
			{
				foreach (DictionaryEntry item in overlayIconTable)
				{
					// Dispose the bitmap
					Bitmap bitmap = item.Value as Bitmap;
					bitmap.Dispose();
				}
			}

			if (lowerOverlayIconTable != null)
			{
				foreach (DictionaryEntry item in lowerOverlayIconTable)
				{
					// Dispose the bitmap
					Bitmap bitmap = item.Value as Bitmap;
					bitmap.Dispose();
				}
			}
			// Only the references are dropped here; the image lists themselves are not disposed.
			imageList = null;
			overlayImageList = null;
		}
		#endregion
 
		#region Methods for IconManager
        /// <summary>
        /// Loads every .ico, .gif and .png manifest resource of the assembly and sorts it by pixel
        /// size: 7x7 goes to an overlay table, and 16x16 or 48x48 goes to iconTable. Any other size
        /// is decoded but never stored. A failure on one resource is logged and the loop continues.
        /// </summary>
        private void ExtractIcons(Assembly assembly)
        {
            foreach (string str in assembly.GetManifestResourceNames())
            {
                bool bOpenError = false;
                string message = "";
                // The suffix test is ordinal and case-sensitive, so a resource ending in ".ICO" is
                // skipped.
                if (str.EndsWith(".ico") || str.EndsWith(".gif") || str.EndsWith(".png"))
                {
                    try
                    {
                        // store all icons into iconTable and overlayIconTable
                        Stream stream = assembly.GetManifestResourceStream(str);
                        if (stream != null)
                        {
                            Bitmap bitmap = null;
                            // We convert the transparent pixels for the 16x16 icons, by checking the verticle points,
                            // and is also supportted for table and column view, tree view.
                            if (str.EndsWith("16x16_8bit.ico"))
                            {
                                // Icons named "16x16_8bit.ico" go through IconToAlphaBitmap so
                                // that per-pixel alpha survives; new Bitmap(stream) on an icon
                                // would not keep it.
                                Icon icon = new Icon(stream);
                                bitmap = IconToAlphaBitmap(icon);
                                icon.Dispose();
                            }
                            else
                            {
                                bitmap = new Bitmap(stream);
                            }
                            // The key is the full manifest name without its four-character
                            // extension, e.g. "AlraVia.Cafe.Icons.folder.ico" gives
                            // "AlraVia.Cafe.Icons.folder". GetBitmap callers must pass that form.
                            string key = str.Substring(0, (str.Length - 4));
                            // The bitmap's size, not its name, decides the table. A 7x7 image
                            // whose key contains "lower" (case-sensitive) becomes a lower overlay.
                            if (bitmap.Width == 7 && bitmap.Height == 7)
                            {
                                if (key.Contains("lower") == true)
                                {
                                    // Its a lower overlay icon
                                    lowerOverlayIconTable.Add(key, bitmap);
                                }
                                else
                                {
                                    // Its 7x7 so its an overlay icon
                                    overlayIconTable.Add(key, bitmap);
                                }
                            }
                            else if (bitmap.Width == 16 && bitmap.Height == 16)
                            {
                                iconTable.Add(key, bitmap);
                            }
                            else if (bitmap.Width == 48 && bitmap.Height == 48)
                            {
                                iconTable.Add(key, bitmap);
                            }
                        }
                        else
                        {
                            // A null stream is logged the same way as an exception, but without an
                            // exception message.
                            bOpenError = true;
                            message = string.Format("Resource string for icon '{0}' could not be loaded. ", str);
                        }
                    }
                    catch (Exception ex)
                    {
                        bOpenError = true;
                        message = string.Format("Resource string for icon '{0}' could not be loaded. ", str);
                        message += ex.Message;
                    }
                    if (bOpenError)
                    {
                        Trace.WriteLine(message);
                        CafeLog.WriteMessage(LogType.UserWarning, message);
                    }
                }
            }
        }

		/// <summary>
		/// Initialize the standard IXcafe icons
		/// </summary>
		private void InitStandardIcons()
		{
			// The status bar icons are always taken from this assembly, whatever assemblies were
			// passed to the constructor. A missing resource gives a null stream, and the Icon
			// constructor then throws.
			Assembly thisExe;
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();

			// Setup STATUS BAR icons
			statusBarIconInformation = new Icon(thisExe.GetManifestResourceStream("AlraVia.Cafe.Icons.statusbar_info.ico"));
			statusBarIconWarning	 = new Icon(thisExe.GetManifestResourceStream("AlraVia.Cafe.Icons.statusbar_warning.ico"));
			statusBarIconError		 = new Icon(thisExe.GetManifestResourceStream("AlraVia.Cafe.Icons.statusbar_error.ico"));

			// We convert the transparent pixels for the HAND and EXCLAMATION icons, by checking the verticle points,
            statusBarBitmapInformation = IconToAlphaBitmap(statusBarIconInformation);
            // The alpha bitmaps are derived from the icons kept above; the icons stay alive for
            // GetStandardIcon.
            statusBarBitmapWarning = IconToAlphaBitmap(statusBarIconWarning);
            statusBarBitmapError = IconToAlphaBitmap(statusBarIconError);
		}

		/// <summary>
		/// Get The IKit standard icons
		/// </summary>
		/// <param name="messageBoxIcon">The message box icon</param>
		/// <returns>The icon</returns>
		public Icon GetStandardIcon(MessageBoxIcon messageBoxIcon)
		{
			// Any MessageBoxIcon other than Warning, Error or Information yields null. Question
			// and None are such values; Hand, Stop, Exclamation and Asterisk share values with the
			// three handled ones.
			Icon retVal = null;
			
			if (messageBoxIcon == MessageBoxIcon.Warning)
			{
				// 'Warning'
				retVal = statusBarIconWarning;
			}
			else if (messageBoxIcon == MessageBoxIcon.Error)
			{
				// 'Error'
				retVal = statusBarIconError;
			}
			else if (messageBoxIcon == MessageBoxIcon.Information)
			{
				// 'Information'
				retVal = statusBarIconInformation;
			}
			
			// The shared cached instance is returned, so callers must not dispose it.
			return retVal;
		}

		/// <summary>
		/// Get The IKit standard bitmaps
		/// </summary>
		/// <param name="messageBoxIcon">The type of standard bitmap required</param>
		public Bitmap GetStandardBitmap(MessageBoxIcon messageBoxIcon)
		{
			Bitmap retVal = null;
			
			if (messageBoxIcon == MessageBoxIcon.Warning)
			{
				// 'Warning'
				retVal = statusBarBitmapWarning;
			}
			else if (messageBoxIcon == MessageBoxIcon.Error)
			{
				// 'Error'
				retVal = statusBarBitmapError;
			}
			else if (messageBoxIcon == MessageBoxIcon.Information)
			{
				// 'Information'
				retVal = statusBarBitmapInformation;
			}

			// The cached bitmap is shared; disposing it breaks later calls and the image lists
			// built from it.
			return retVal;
		}

		/// <summary>
		/// Get a cached Bitmap
		/// </summary>
		/// <param name="iconName">Must have corresponding .ico/.gif/.png file in order to reference it</param>
		/// <returns>The icon bitmap</returns>
		public Bitmap GetBitmap(string iconName)
		{
			// Returns the cached instance itself, or null for an unknown key.
			if (iconTable.Contains(iconName))
				return iconTable[iconName] as Bitmap;
			
			return null;
		}

		/// <summary>
		/// Create a new Bitmap containing the original icon plus the supplied overlay
		/// </summary>
		/// <param name="iconName">The name of the icon to base the new bitmap on</param>
		/// <param name="overlayName">The name of the overlay icon to add to the base icon</param>
		/// <returns></returns>
		public Bitmap GetBitmap(string iconName, string overlayName)
		{
			// Returns a new 24x16 bitmap owned by the caller, or null if either key is missing.
			if (iconTable.Contains(iconName) && overlayIconTable.Contains(overlayName))
				return CreateOverlayBitmap 
					(iconTable[iconName] as Bitmap, 
					 overlayIconTable[overlayName] as Bitmap,
					 true, true, 0);

			return null;
		}

		/// <summary>
		/// Get the stock IMAGE LIST containing icons only
		/// </summary>
		public CafeImageList GetImageList()
		{
			return GetImageList(false);
		}

		/// <summary>
		/// Get an IMAGE LIST containing icons, with the option of icons with overlaid bitmaps
		/// </summary>
		public CafeImageList GetImageList(bool withOverlay)
		{
			// Each list is built once on first request. Icons loaded after that, or overlays added
			// later, are not added except through BuildLowerOverlayBitmaps.
			CafeImageList retval = null;
			
			if (withOverlay)
			{
				if (overlayImageList == null)
				{
					// Build the overlay image list
					overlayImageList = new CafeImageList(new Size(24, 16));
					
					foreach (DictionaryEntry item in iconTable)
					{
						// Build the main icon with no overlay
						Bitmap bitmap = CreateOverlayBitmap(item.Value as Bitmap, null, true, true, 0);
						// The entry holds the plain icon, shifted 8 px right inside the 24x16
						// cell, so that it lines up with the overlaid entries.
						overlayImageList.Add(bitmap, (string)item.Key);
						
						// Build main icons with all overlays
						foreach (DictionaryEntry overlayItem in overlayIconTable)
						{
							bitmap = CreateOverlayBitmap(item.Value as Bitmap, overlayItem.Value as Bitmap, true, true, 0);
							// Every icon is paired with every overlay. For example, 40 icons and 5
							// overlays give 40 x (1 + 5) = 240 images.
							overlayImageList.Add(bitmap, (string)item.Key, (string)overlayItem.Key);
						}
					}
				}
				retval = overlayImageList;
			}
			else
			{
				// No overlays
				if (imageList == null)
				{
					// Build the image list
					imageList = new CafeImageList(new Size(16, 16));
					
					foreach (DictionaryEntry item in iconTable)
					{
						imageList.Add(item.Value as Bitmap, (string)item.Key);
					}
				}
				retval = imageList;
			}

			return retval;
		}

		/// <summary>
		/// Build all overlay icons, adding them to the OverlayImageList Getter
		/// </summary>
		/// <param name="iconName">The name of the icon</param>
		/// <param name="lowerOverlayIconName">The name of the lower overlay icon</param>
		/// <param name="leftOffset">The number of pixels to start the overlay from the left</param>
		public void BuildLowerOverlayBitmaps(string iconName, string lowerOverlayIconName, int leftOffset)
		{
			// Requires GetImageList(true) to have run first, since overlayImageList is used
			// without a null check. An unknown lower overlay name gives a null overlay, which
			// CreateOverlayBitmap simply skips.
			Bitmap 	iconBitmap 	   = null;	// The original (not resized) bitmap of the icon
			Bitmap 	bitmap 		   = null;	// The resized bitmap of the icon (16x16)
			Bitmap 	lowerOverlayBitmap = lowerOverlayIconTable[lowerOverlayIconName] as Bitmap;

			foreach (DictionaryEntry overlayItem in overlayIconTable)
			{
				string overlayItemName = (string)overlayItem.Key;	// The name of the icon

				// Create overlay bitmap without scaling and put it in the OverlayImageList
				// First get the iconBitmap
				iconBitmap = GetBitmap(iconName, overlayItemName);

				// This is now the resized bitmap containing the icon with an lower overlay 
				bitmap = CreateOverlayBitmap(iconBitmap, lowerOverlayBitmap, false, false, leftOffset);
				// The intermediate 24x16 bitmap from GetBitmap(iconName, overlay) is owned here
				// and freed once it has been drawn into the final bitmap.
				iconBitmap.Dispose();

				overlayImageList.Add(bitmap, iconName, overlayItemName, lowerOverlayIconName);
			}

			// So we can also have an lower overlay icon with no other overlay, a bit easy to copy code from above!!
			// First enlarge the iconBitmap
			iconBitmap = GetBitmap(iconName);

			// This is now the resized bitmap containing the icon with an lower overlay 
			// Create a bitmap without scaling and put it in the OverlayImageList
			// This is now the resized bitmap containing the icon with an lower overlay and nothing else
			bitmap = CreateOverlayBitmap(iconBitmap, lowerOverlayBitmap, true, false, leftOffset);

			// This draws the cached bitmap directly, so it must not be disposed, unlike the loop
			// above.
			overlayImageList.Add(bitmap, iconName, lowerOverlayIconName);
		}
		#endregion

		#region Private Method for IconManager
		/// <summary>
		/// Join two Bitmaps together, with the overlay bitmap on the upper or bottom left corner
		/// </summary>
		/// <param name="bitmap">The bitmap containing the icon</param>
		/// <param name="overlay">The bitmap containing the overlay to be added</param>
		/// <param name="enlargeBitmap">Whether to enlarge the icon bitmap</param>
		/// <param name="upper">Whether to place the overlay on the upper or bottom left corner</param>
		/// <param name="leftOffset">
		/// If upper = false, then the leftOffset specifies the number of pixels to offset from the left
		/// </param>
		private Bitmap CreateOverlayBitmap (Bitmap	bitmap, 
											Bitmap	overlay, 
											bool 	enlargeBitmap, 
											bool 	upper, 
											int 	leftOffset)
		{
			Graphics graphics = null;
			// Every result is 24x16. When enlarged, a 16x16 icon sits at x = 8, which leaves the
			// left 8 columns free for the 7x7 overlay. A 48x48 source is cropped.
			Bitmap newBitmap = new Bitmap(24, 16);

			if (enlargeBitmap)
			{
				// Get a color to force the bitmap support color
				Color forceColor = bitmap.GetPixel (0, 0);
				graphics = Graphics.FromImage(newBitmap);
				graphics.DrawImage(bitmap, new Point (8, 0));
			}
			else
			{
				// Get a color to force the bitmap support color
				Color forceColor = bitmap.GetPixel (0, 0);
				graphics = Graphics.FromImage(newBitmap);
				graphics.DrawImage(bitmap, new Point (0, 0));
			}
			
			if (overlay != null)
			{
				// Get the y offset of the draw
				int yOffset;
				if (upper == true)
				{
					yOffset = 0;
				}
				else
				{
					// A y offset of 7 places the 7-pixel-high overlay in rows 7 to 13, the bottom
					// part of the 16-pixel cell.
					yOffset = 7;
				}
				// The leftOffset also applies to upper overlays; every caller shown passes 0 for
				// those.
				graphics.DrawImage(overlay, new Point (leftOffset, yOffset));
			}

			graphics.Dispose();
			return newBitmap;
		}
		#endregion

        /// <summary>
        /// The returned bitmap keeps partial per-pixel alpha from a 32-bit icon. Icons with fewer
        /// bits, or without any partial alpha, fall back to Icon.ToBitmap. The result is a new
        /// bitmap owned by the caller.
        /// </summary>
        public static Bitmap IconToAlphaBitmap(Icon ico)
        {
            // GetIconInfo is a Windows call; elsewhere the icon's own bitmap is used.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return ico.ToBitmap();
            ICONINFO info;
            GetIconInfo(ico.Handle, out info);
            Bitmap bmp = System.Drawing.Image.FromHbitmap(info.hbmColor);
            // Image.FromHbitmap copies the GDI bitmap, so both handles from GetIconInfo can be
            // freed at once.
            DeleteObject(info.hbmColor);
            DeleteObject(info.hbmMask);

            if (Image.GetPixelFormatSize(bmp.PixelFormat) < 32) return ico.ToBitmap();

            BitmapData bmData;
            Rectangle r = new Rectangle(0, 0, bmp.Width, bmp.Height);
            bmData = bmp.LockBits(r, ImageLockMode.ReadOnly, bmp.PixelFormat);
            // dstBitmap wraps the locked pixel memory without copying it. It is copied into a new
            // Bitmap before UnlockBits invalidates that memory, and only then disposed.
            Bitmap dstBitmap = new Bitmap(bmData.Width, bmData.Height,
            bmData.Stride, PixelFormat.Format32bppArgb, bmData.Scan0);
            bool bAlpha = false;
            for (int y = 0; y <= bmData.Height - 1; y++)
            {
                for (int x = 0; x <= bmData.Width - 1; x++)
                {
                    // Each pixel is read as a 4-byte ARGB value at Stride*y + 4*x; this holds
                    // because the format was checked above to be at least 32 bpp.
                    Color PixelColor = Color.FromArgb(Marshal.ReadInt32(bmData.Scan0, (bmData.Stride * y) + (4 * x)));
                    // Only partial alpha (1 to 254) counts. All pixels at 0 or 255 means plain
                    // mask transparency, which ToBitmap handles.
                    if (PixelColor.A > 0 & PixelColor.A < 255)
                    {
                        bAlpha = true;
                        break;
                    }
                }
                if (bAlpha) break;
            }
            Bitmap resultBitmap = null;
            if (bAlpha)
            {
                resultBitmap = new Bitmap(dstBitmap);
            }
            else
            {
                // No need to convert it as it seems it is not an alpha-supporting 32-bit bitmap.
                resultBitmap = new Bitmap(ico.ToBitmap());
            }
            bmp.UnlockBits(bmData);
            dstBitmap.Dispose();
            return resultBitmap;
        }

    } // class IconManager

} // namespace AlraVia.Cafe.Icons
