/*
 * Turns a managed byte array of attribute data into a new 80-byte native container, and holds the
 * attribute key names used across the scan document model. GetAttrCont builds the container first,
 * then copies the bytes through a temporary native buffer before returning the container pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace Nordaza.Scan.DocumentModel
{
    public class AttributesWrapper
    {
        /// <summary>
        /// Returns the container even when attributes is null or empty; a non-null argument must be
        /// a byte[], since the code casts it to both ICollection and byte[].
        /// </summary>
        public static unsafe CAttrContainer* GetAttrCont(object attributes)
        {		
            CAttrContainer* pCAttrContainer_CAttrContainer_wrap;
            // The 80 bytes requested here match the declared Size of CAttrContainer.
            CAttrContainer* pAllocated = (CAttrContainer*)Module1.@new(80uL);
            bool constructed = false;
            try
            {
                if (pAllocated != null)
                {
                    pCAttrContainer_CAttrContainer_wrap = Module1.tb(pAllocated, 1u);
                }
                else
                {
                    pCAttrContainer_CAttrContainer_wrap = null;
                }
                constructed = true;
            }
            finally
            {
                // Frees the 80-byte block only when Module1.tb threw, so a failed construction
                // does not leak it.
                if (!constructed)
                {
                    Module1.delete((void*)pAllocated, 80uL);
                }
            }
            
            // get the size of the attribute collection
            if(attributes == null)
                return pCAttrContainer_CAttrContainer_wrap;
            int iSize = (attributes as ICollection).Count;
            if( iSize == 0)
                return pCAttrContainer_CAttrContainer_wrap;
            // shallow copy the array into the C++ structure			
            sbyte * pTmp = (sbyte *) Module1.yc((ulong)iSize);
            attributes.GetType();
            Array array = attributes as Array;
            array.GetValue(0).GetType();

            byte[] bytes = (byte[])attributes;
            IntPtr unmanagedPointer = new System.IntPtr(pTmp);
            // For a three-byte array, iSize is 3, three bytes go to pTmp, and Module1.tf receives
            // 3 as the length.
            Marshal.Copy(bytes, 0, unmanagedPointer, iSize);
            Module1.tf(pCAttrContainer_CAttrContainer_wrap, (void *) pTmp, 1u, (uint)(iSize));
            Module1.xv((void *) pTmp);
            return pCAttrContainer_CAttrContainer_wrap;
        }
        public static string Barcode = "Barcode";
        public static string Barcodes = "Barcodes";
        public static string Patchcode = "Patchcode";
        public static string Endorser = "Endorser";
        public static string OcrText = "OcrText";
        public static string Barcode2D = "Barcode2D";
        public static string Barcodes2D = "Barcodes2D";
        public static string ScanPageId = "ScanPageId";
        /// <summary>
        /// The fax names differ from their field names: Number holds "FAXNumber", not "Number".
        /// </summary>
        public static string Details = "FAXDetails";
        public static string Number = "FAXNumber";
        public static string Received = "FAXReceived";
        public static string Line = "FAXLine";
        public static string ID = "FAXId";
        /// <summary>
        /// One table shared by every user of the class, unlike the string fields around it.
        /// </summary>
        public static Hashtable FAXdetails = new Hashtable();
        public static string Sender = "FAXSender";
        public static string PageSide = "PageSide";
        public static string Filename = "Filename";
        public static string QualityMarker = "QualityMarker";
    }
}
