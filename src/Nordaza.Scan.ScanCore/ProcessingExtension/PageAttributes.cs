/*
 * Holds one page's recognition results: patchcodes, barcodes with their checksum flags and types,
 * 2D barcodes, named attributes, OCR and imprinter text, and page markers. Most values live only
 * in managed fields. The marker and text setters also write into a native page attribute
 * container, but only once SetPageAttrContainer has supplied a nonzero pointer. Otherwise they
 * trace an error and keep just the managed value. GetAreaSetImage reads the native image given by
 * SetAreaSetImage and reduces it to 1 bit. It returns either a G4 TIFF of the whole page or a
 * native area-set image built by AreasMgr.dll.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.ScanCore.ProcessingExtension
{
	
	#region PageAttributes Class

	[Guid("64C5953D-48B4-482e-AC73-A6B83A2FF157")]
	[ComVisible(true)]
	public class PageAttributes : IPageAttributes
	{
        /// <summary>
        /// Named attribute bag. SetAttribute and GetAttribute upper-case the key, so "ScanPageId"
        /// and "scanpageid" are the same entry.
        /// </summary>
        private System.Collections.Hashtable _data = new System.Collections.Hashtable();
		/// <summary>
		/// Patchcodes in the order added; GetPatchcode returns only the first one.
		/// </summary>
		private System.Collections.ArrayList _patchcodes = new System.Collections.ArrayList();
		/// <summary>
		/// _barcodes and _checksums are filled together by AddBarcode, so the same index gives a
		/// barcode and its checksum result. _barcodes_Type is filled only by AddBarcodeType, so its
		/// indexes match only when that is called once per barcode in the same order.
		/// </summary>
		private System.Collections.ArrayList _barcodes = new System.Collections.ArrayList();
        private System.Collections.ArrayList _barcodes_Type = new System.Collections.ArrayList();
        private System.Collections.ArrayList _checksums = new System.Collections.ArrayList();
        /// <summary>
        /// Paired like _barcodes and _checksums, both filled by Add2DBarcode.
        /// </summary>
        private System.Collections.ArrayList _2Dbarcodes = new System.Collections.ArrayList();
        private System.Collections.ArrayList _2Dchecksums = new System.Collections.ArrayList();

        /// <summary>
        /// Managed copies of the texts. The Init methods set only these, while the Set methods also
        /// push the text to the native container.
        /// </summary>
        private String _ocrText;
        private String _softwareImprinterText;

        /// <summary>
        /// Managed copies of the markers. The getters read these even when the native update was
        /// skipped or failed.
        /// </summary>
        private bool m_bBookMarker;
        private bool m_bQualityMarker;
        private bool m_bMarkerforDelete;
        private bool m_bIsBlankPage;

        /// <summary>
        /// Native image pointer from SetAreaSetImage and native container pointer from
        /// SetPageAttrContainer. Both stay IntPtr.Zero until set, and the class never frees either.
        /// </summary>
        private IntPtr _ilptimage = IntPtr.Zero;
        private IntPtr _pageAttrContainer = IntPtr.Zero;

        #region dll exports

        /// <summary>
        /// These write a marker or text into the native page attribute container and are called
        /// only with a nonzero _pageAttrContainer.
        /// </summary>
        [DllImport("DocProc.Basic.dll", CharSet = CharSet.Unicode,
             CallingConvention = CallingConvention.Cdecl)]
        static extern void SetPageAttrContainerMarkerBookmark(
            IntPtr pageAttrContainer,
            bool flag);

        [DllImport("DocProc.Basic.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        static extern void SetPageAttrContainerMarkerQuality(
           IntPtr pageAttrContainer,
           bool flag);

        [DllImport("DocProc.Basic.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        static extern void SetPageAttrContainerMarkerDelete(
           IntPtr pageAttrContainer,
           bool flag);

        /// <summary>
        /// Builds an area-set image from the pixel data and returns a native buffer and its byte
        /// length through the ref arguments. That buffer is released with FreeAreaSetImage.
        /// </summary>
        [DllImport("AreasMgr.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        static extern bool CreateAreaSetImage(
        Byte[] pImage,
        string areaSetName,
        ref IntPtr array,
        ref int arraySize);

        [DllImport("AreasMgr.dll",
            CallingConvention = CallingConvention.Cdecl)]
        static extern void FreeAreaSetImage(IntPtr pImage);

        [DllImport("DocProc.Basic.dll", CharSet = CharSet.Unicode,
             CallingConvention = CallingConvention.Cdecl)]
        static extern void SetPageAttrContainerOcrText(IntPtr pageAttrContainer, String ocrText);

        [DllImport("DocProc.Basic.dll", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        static extern void SetPageAttrContainerImprinterText(IntPtr pageAttrContainer, String ocrText);
        #endregion

        #region IPageAttributes Members

		public string GetPatchcode()
        {
		    // An empty list gives null; otherwise the first patchcode is returned, whatever the
		    // count.
		    if(0 >= _patchcodes.Count)
                return null;
            return _patchcodes[0] as string;
        }

		public int GetPatchcodeCount()
		{
			return _patchcodes.Count;
		}

		public void AddPatchcode(string pc)
		{
			_patchcodes.Add(pc);
		}

		public string GetBarcode(int index)
        {
		    // An index at or past the end gives null, and 'as string' also gives null for a
		    // non-string entry.
		    if(index >= _barcodes.Count)
                return null;
            return _barcodes[index] as string;
        }

        public string GetBarcodeType(int index)
        {
            if (index >= _barcodes_Type.Count)
                return null;
            return _barcodes_Type[index] as string;
        }


        public int GetRecognizedBarcodeCount()
		{
			return _barcodes.Count;
		}

		public bool GetBarcodeChecksumOk(int index)
        {
		    // An index at or past the end counts as checksum not OK. Entries are the boxed bools
		    // stored by AddBarcode.
		    if(index >= _checksums.Count)
                return false;

			return (bool)_checksums[index];
		}

		public void AddBarcode(string bc, bool checksum)
		{
			_barcodes.Add(bc);
			_checksums.Add(checksum);
		}

        public void AddBarcodeType(string bcType)
        {
            _barcodes_Type.Add(bcType);
        }

        public string Get2DBarcode(int index)
        {
            if (index >= _2Dbarcodes.Count)
                return null;
            return _2Dbarcodes[index] as string;
        }

        public bool Get2DBarcodeChecksumOk(int index)
        {
            if (index >= _2Dchecksums.Count)
                return false;

            return (bool)_2Dchecksums[index];
        }

        public void Add2DBarcode(string bc, bool checksum)
        {
            _2Dbarcodes.Add(bc);
            _2Dchecksums.Add(checksum);
        }

        public object GetAttribute(string attrName)
        {
            // A missing key yields null from the Hashtable, and a null attrName throws on ToUpper.
            return _data[attrName.ToUpper()];
        }

		public void SetAttribute(string attrName, object value)
		{
			_data[attrName.ToUpper()] = value;
		}
		/// <summary>
		/// Get the page text produced by ocr engine
		/// </summary>
		/// <returns></returns>
        public string GetOcrText()
        {
			return _ocrText;
		}

        public string GetSoftwareImprinterText()
        {
            return _softwareImprinterText;
        }

        /// <summary>
        /// set the page's ocr text
        /// </summary>
        /// <param name="text"></param>
        public void InitOcrText(String text)
		{
			_ocrText = text;
		}

        public void InitSoftwareImprinterText(String text)
        {
            _softwareImprinterText = text;
        }

        /// <summary>
        /// Sets a marker for bookmark
        /// </summary>
        public bool GetMarkerBookMark()
        {
            return m_bBookMarker;
        }

        public void SetMarkerBookMark(bool val)
        {
            // The field is set before the native call, so GetMarkerBookMark shows the new value
            // even when the container is missing or the call throws. Both cases are only traced
            // and never rethrown.
            m_bBookMarker = val;
            try
            {
                if (_pageAttrContainer != System.IntPtr.Zero)
                {
                    //Avoids Error calling SetPageAttrContainerMarkerBookmark...Access violation reading 0x87A87BBC.
                    SetPageAttrContainerMarkerBookmark(_pageAttrContainer, val);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Error setting marker for bookmark: PageAttrContainer is not available", LogLevel.LOGERROR);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error setting marker for bookmark: " + ex, LogLevel.LOGERROR);
            }
        }

        /// <summary>
        /// Sets a marker for quality
        /// </summary>
        public bool GetMarkerQuality()
        {
            return m_bQualityMarker;
        }

        public void SetMarkerQuality(bool val)
        {
            // Same order and error handling as SetMarkerBookMark.
            m_bQualityMarker = val;
            try
            {
                if (_pageAttrContainer != System.IntPtr.Zero)
                {
                    // Avoids Error calling SetPageAttrContainerMarkerQuality...Access violation reading 0x875A6BBC.
                    SetPageAttrContainerMarkerQuality(_pageAttrContainer, val);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Error setting marker for quality: PageAttrContainer is not available", LogLevel.LOGERROR);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error setting marker for quality: " + ex, LogLevel.LOGERROR);
            }
        }

        /// <summary>
        /// Sets a marker for deletion
        /// </summary>
        public bool GetMarkerDelete()
        {
            return m_bMarkerforDelete;
        }

        public void SetMarkerDelete(bool val)
        {
            // Same order and error handling as SetMarkerBookMark.
            m_bMarkerforDelete = val;
            try
            {
                if (_pageAttrContainer != System.IntPtr.Zero)
                {   // Avoids Error calling SetPageAttrContainerMarkerDelete...Access violation reading 0x87A5EBBC.
                    SetPageAttrContainerMarkerDelete(_pageAttrContainer, val);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Error setting marker for delete: PageAttrContainer is not available", LogLevel.LOGERROR);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error setting marker for delete: " + ex, LogLevel.LOGERROR);
            }
        }

        /// <summary>
        /// Get the ScanPageId Attriibite as an int, 0 if unset.
        /// </summary>
        /// <returns></returns>
        public int GetScanPageId()
        {
            object o = GetAttribute("ScanPageId");
            if (o == null)
                return 0;
            // The stored value must be a boxed int; any other type throws InvalidCastException
            // here.
            return (int)o;
        }

        /// <summary>
        /// A missing attribute gives 0, and the same unboxing rule applies as in GetScanPageId.
        /// </summary>
        public int GetPageSide()
        {
            object o = GetAttribute("PageSide");
            if (o == null)
                return 0;
            return (int)o;
        }

        public string GetFilename()
        {
            object o = GetAttribute("Filename");
            if (o == null)
                return String.Empty;
            // A stored non-string value gives null here, while a missing one gives String.Empty.
            return o as string;
        }

        public MemoryStream GetAreaSetImage(string areaset)
        {
            // SetAreaSetImage must be called first; without an image the method traces and returns
            // null.
            if(_ilptimage == System.IntPtr.Zero)
            {
                System.Diagnostics.Trace.WriteLine("image has not been set", LogLevel.LOGERROR);
                return null;
            }
            XImaging.XImage ximage;
            XImaging.XImage orgimage = new XImaging.XImage(_ilptimage);
            XImaging.ColorDepthConvertor cdepth;
            // Images with more than one bit per sample are reduced to 1 bit, since the CCITT Group
            // 4 compression used below works only on bilevel images.
            if (orgimage.BitsPerSample > 1)
            {
                cdepth = new XImaging.ColorDepthConvertor(1);
                ximage = cdepth.Process(orgimage);
            }
            else
            {
                ximage = orgimage;
            }
            if (String.IsNullOrEmpty(areaset))
            {
                // With no area set, the whole image is returned as a G4 TIFF. The MemoryStream
                // wraps the encoded bytes and starts at position 0.
                using (XImaging.EncodeTiff encoder = new XImaging.EncodeTiff(XImaging.EncodeTiff.Compression.G4))
                {
                    Byte[] imagedata = ximage.Save(encoder);
                    MemoryStream ms = new MemoryStream(imagedata);
                    return ms;
                }
            }
            else
            {
            GCHandle hdl = new GCHandle();
            IntPtr bytearray = IntPtr.Zero;
            try
            {
                int array_size = 0;
                // return pointer to the pixel data in the XImage
                Byte[] imagedata = ximage.InternalData;
                // pin pixel data managed object
                hdl = GCHandle.Alloc(imagedata, GCHandleType.Pinned);
                // On false the method traces and returns null, and the finally block still runs.
                bool result = CreateAreaSetImage(imagedata, areaset, ref bytearray, ref array_size);
                if(result == false)
                {
                    System.Diagnostics.Trace.WriteLine("creation of masked image failed for areaset " + areaset, LogLevel.LOGERROR);
                    return null;
                }
                // The native bytes are copied into managed memory before the finally block
                // releases the native buffer.
                byte[] buffer = new byte[array_size];
                Marshal.Copy(bytearray, buffer, 0, array_size);
                MemoryStream ms = new MemoryStream();
                // After Write the stream's Position is at its end (array_size), unlike the TIFF
                // branch, so a reader has to seek to 0 first.
                ms.Write(buffer, 0, array_size);
                return ms;
            }
            catch (OutOfMemoryException om)
            {
                System.Diagnostics.Trace.WriteLine("Error allocating memory: " + om.Message, LogLevel.LOGERROR);
                return null;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Error: " + e, LogLevel.LOGERROR);
                return null;
            }
            finally
            {
                // Runs on every exit from the try, including the returns, unpinning the pixel
                // array and freeing any native buffer that was returned.
                hdl.Free();
                if(bytearray != IntPtr.Zero)
                {
                    FreeAreaSetImage(bytearray);
                }
            }
            }
        }

        /// <summary>
        /// Only stores the pointer; the image itself is read later by GetAreaSetImage.
        /// </summary>
        public void SetAreaSetImage(IntPtr ilptimage)
        {
            _ilptimage = ilptimage;
        }

        /// <summary>
        /// Must be called before the marker and text Set methods for their values to reach the
        /// native side.
        /// </summary>
        public void SetPageAttrContainer(IntPtr pageAttrContainer)
        {
            _pageAttrContainer = pageAttrContainer;
        }

        public void SetOcrText(String text)
        {
            try
            {
                // The managed copy is updated first, so GetOcrText returns the new text even if
                // the native update is skipped or throws.
                InitOcrText(text);
                if(_pageAttrContainer != System.IntPtr.Zero)
                {
                    SetPageAttrContainerOcrText(_pageAttrContainer, text);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Error setting ocr text: PageAttrContainer is not available", LogLevel.LOGERROR);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error setting ocr text: " + ex, LogLevel.LOGERROR);
            }
        }

        public void SetSoftwareImprinterText(String text)
        {
            try
            {
                // Same order and error handling as SetOcrText.
                InitSoftwareImprinterText(text);
                if (_pageAttrContainer != System.IntPtr.Zero)
                {
                    SetPageAttrContainerImprinterText(_pageAttrContainer, text);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Error setting Software Imprinter text: PageAttrContainer is not available", LogLevel.LOGERROR);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error setting Software Imprinter text: " + ex, LogLevel.LOGERROR);
            }
        }

        public void SetBlankPage(bool flag)
        {
            // Managed only; this flag is not mirrored to the native container.
            m_bIsBlankPage = flag;
        }

        public bool IsBlankPage()
        {
            return m_bIsBlankPage;
        }

        public int GetScanPageNumber()
        {
            // A missing attribute gives 0, and a stored value that is not a boxed int throws
            // InvalidCastException.
            object o = GetAttribute("ScanPageNumber");
            if (o == null)
                return 0;
            return (int)o;
        }


        #endregion
    }
	#endregion
}
