/*
 * Wraps a native base-methods interface pointer in a disposable managed class, and turns managed
 * DataServer documents into native kernel structures. GetDocumentFulltextsBinary collects each
 * image's page fulltext XML as bytes, plus the source file name, and hands both lists to
 * ConvertHeaps and ConvertStrings. ConvertDocument copies the document class, an optional id, the
 * fields and the tables, with AddTables walking every table row. The Convert methods allocate
 * native objects through their Create factories and return raw pointers, and free each temporary
 * UTF-16 buffer inside the method that made it.
 */
using System.Runtime.InteropServices;
using DrabeTix.Art.KernelUnmanaged;
using XmlDocument = System.Xml.XmlDocument;

namespace DrabeTix.Art.Kernel
{
    public partial class BaseMethods : IBaseMethods
    {
        bool disposed;
        unsafe KernelUnmanaged.IBaseMethods *kernelBaseMethods;

        public unsafe BaseMethods(KernelUnmanaged.IBaseMethods *_kernelBaseMethods)
        {
            kernelBaseMethods = _kernelBaseMethods;
        }

        /// <summary>
        /// Guard for members of this partial class: throws ObjectDisposedException once the
        /// disposed flag is set.
        /// </summary>
        protected void CheckDisposed()
        {
            if (disposed)
                throw new System.ObjectDisposedException("BaseMethods",
                    "Some function was called on an already disposed object");
        }

        /// <summary>
        /// Managed cleanup through DisposeManaged runs only when _disposing is true, as it is when
        /// Dispose() calls this; the false path does nothing here.
        /// </summary>
        protected virtual void Dispose(bool _disposing)
        {
            if (_disposing)
            {
                // dispose managed stuff
                DisposeManaged();
            }
        }

        // Do not change or add Overridable to these methods.
        // Put cleanup code in Dispose(bool disposing) above.
        #region IDisposable Members
        public void  Dispose()
        {
            Dispose(true);
 	         System.GC.SuppressFinalize(this);
        } 
	    #endregion
    }


	public sealed partial class ManagedToUnmanaged
	{
		private ManagedToUnmanaged()
		{}

        /// <summary>
        /// Fills two parallel native lists, where the n-th heap holds the fulltext XML of the n-th
        /// source that has one and the n-th string is that source's FileName. Both out-pointers are
        /// cleared first, so a caller gets nulls if the method throws.
        /// </summary>
        static unsafe public void GetDocumentFulltextsBinary(Data.Xml.Document doc, 
            CDsArtKernelHeaps **dsArtKernelHeaps, CDsArtKernelStrings **fulltextNames)
        {
            *dsArtKernelHeaps = null;
            *fulltextNames = null;

            if(!ArtDataHelper.HasFullTexts(doc))
            {
                // A document with no page fulltext at all is rejected here instead of yielding two
                // empty lists.
                throw new System.ArgumentOutOfRangeException("Document.FulltextXmlsCount");
            }

            System.Collections.Generic.List<byte[]> bytesFullTexts = new System.Collections.Generic.List<byte[]>();
            System.Collections.Generic.List<string> fileNamesFullTexts = new System.Collections.Generic.List<string>();

            foreach(Data.Xml.Source source in doc.Sources)
            {
                // Each source is cast to ImageSource, and sources without a fulltext variant get
                // null and are skipped. Example: with sources A, B and C, where only B lacks
                // fulltext, this gives heaps [A, C] and names [A.FileName, C.FileName].
                System.Xml.XmlDocument xml = ArtDataHelper.ReadFulltext((Data.Xml.ImageSource)source);

                if(xml != null)
                {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    xml.Save(ms);
                    byte[] bytes = ms.ToArray();
                    ms.Close();

                    bytesFullTexts.Add(bytes);
                    fileNamesFullTexts.Add(source.FileName);
                }
            }

            *dsArtKernelHeaps = ConvertHeaps(bytesFullTexts);
            *fulltextNames = ConvertStrings(fileNamesFullTexts);
        }

        /// <summary>
        /// Allocates a native heap of exactly the array's length and copies the bytes into its
        /// pHeap buffer. A null array gives a null pointer rather than an empty heap.
        /// </summary>
        static unsafe public CDsArtKernelHeap *ConvertHeap(byte[] byteArray)
        {
            if (byteArray == null)
            {
                return null;
            }

            CDsArtKernelHeap *heap = CDsArtKernelHeap.Create((uint)byteArray.Length);

            System.IntPtr buffer = (System.IntPtr)heap->pHeap;

            System.Runtime.InteropServices.Marshal.Copy(byteArray, 0, buffer, byteArray.Length);

            return heap;
        }

        static unsafe public CDsArtKernelHeaps *ConvertHeaps(System.Collections.Generic.List<byte[]> byteArrays)
        {
            if (byteArrays == null)
            {
                return null;
            }

            // Heaps are appended in list order, so their indices match the input list, and an
            // empty list gives an empty but non-null collection.
            CDsArtKernelHeaps *heaps = CDsArtKernelHeaps.Create();
            CDsArtKernelHeap *heap;

            foreach (byte[] byteArray in byteArrays)
            {
                heap = CDsArtKernelHeap.Create((uint)byteArray.Length);

                System.IntPtr buffer = (System.IntPtr)heap->pHeap;

                System.Runtime.InteropServices.Marshal.Copy(byteArray, 0, buffer, byteArray.Length);

                heaps->Append(heap);
            }

            return heaps;
        }

        static unsafe public CDsArtKernelStrings *ConvertStrings(System.Collections.Generic.List<string> strings)
        {
            if (strings == null)
            {
                return null;
            }

            CDsArtKernelStrings *cStrings = CDsArtKernelStrings.Create();

            foreach (string theString in strings)
            {
                // Each string goes into a temporary UTF-16 HGlobal buffer that is freed as soon as
                // CDsArtKernelString.Create returns, so that pointer is valid only during the
                // call.
                System.IntPtr ptrString = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(theString);
                char *chars = (char *)ptrString.ToPointer();
                
                CDsArtKernelString *cString = CDsArtKernelString.Create(chars);

                System.IntPtr ptrStringToFree = new System.IntPtr(chars);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrStringToFree);

                cStrings->Append(cString);
            }

            return cStrings;
        }
        
        static unsafe public CDsArtKernelDocument *ConvertDocument(DrabeTix.Data.Xml.Document doc)
		{
			if(doc == null)
			{
				return null;
			}
            
            CDsArtKernelDocument *aDsArtKernelDocument = CDsArtKernelDocument.Create();

            System.IntPtr native = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(doc.Name);
            char* pNative = (char*)native.ToPointer();

            // The document class is taken from doc.Name and passed through a temporary buffer that
            // is released right after the setter.
            aDsArtKernelDocument->SetDocumentClass(pNative);

            System.IntPtr pNativeToFree = new System.IntPtr(pNative);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pNativeToFree);

            aDsArtKernelDocument->Cab = null;

            // The id is read from the document's ART/DocumentId child. An empty or missing node
            // leaves the id unset, and non-numeric text makes int.Parse throw. Example: the text
            // "42" leads to SetDocumentId(42).
            string documentId = DrabeTix.Art.Kernel.ArtDataHelper.GetArtSubNodeText("DocumentId", doc);
			if(documentId.Length > 0)
			{
				aDsArtKernelDocument->SetDocumentId(int.Parse(documentId));
			}

            AddFields(doc.Fields, aDsArtKernelDocument->DocumentFields);

            // Tables are drawn from the same Fields collection, and AddTables keeps only the
            // entries that are Table instances.
            AddTables(doc.Fields, aDsArtKernelDocument->Tables);
            
			return aDsArtKernelDocument;
		}

        unsafe static private void AddTables(DrabeTix.Data.Xml.FieldCollection fields, CDsArtKernelTables *aDsArtKernelTables)
        {
            foreach (DrabeTix.Data.Xml.Field field in fields)
            {
                Data.Xml.Table table = field as DrabeTix.Data.Xml.Table;
                if (table == null)
                {
                    continue;
                }
                
                CDsArtKernelTable *aDsArtKernelTable = CDsArtKernelTable.Create();
                // The native table joins the collection before it is filled, so it is already
                // there if a later step throws.
                aDsArtKernelTables->Append(aDsArtKernelTable);

                System.IntPtr native = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(table.Name);
                char *pNative = (char *)native.ToPointer();

                aDsArtKernelTable->SetTableClass(pNative);

                System.IntPtr pNativeToFree = new System.IntPtr(pNative);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pNativeToFree);

                aDsArtKernelTable->SetConfidence(table.Confidence);

                foreach (DrabeTix.Data.Xml.TableRow tableRow in table.Rows)
                {
                    CDsArtKernelRow *aDsArtKernelRow = CDsArtKernelRow.Create();
                    aDsArtKernelTable->Rows->Append(aDsArtKernelRow);

                    // Case-sensitive match: a row whose ART/Type text is exactly "Sample" becomes
                    // a List row. Any other value, including the empty string returned for a
                    // missing node, becomes Metadata.
                    if ("Sample" == DrabeTix.Art.Kernel.ArtDataHelper.GetArtSubNodeText("Type", tableRow))
                    {
                        aDsArtKernelRow->SetRowState(EDsArtKernelRowState.List);
                    }
                    else
                    {
                        aDsArtKernelRow->SetRowState(EDsArtKernelRowState.Metadata);
                    }

                    aDsArtKernelRow->SetConfidence(tableRow.Confidence);

                    AddFields(tableRow.Fields, aDsArtKernelRow->DocumentFields);
                }
            }
        }

        /// <summary>
        /// Returns the index in the parent document's Sources of the source whose Guid equals that
        /// of the field's first source. It returns -1 if the field has no sources or no Guid
        /// matches. Example: if document source 2 has that Guid, the result is 2.
        /// </summary>
        static int GetImageIndex(DrabeTix.Data.Xml.Field field)
        {
            if (field.Sources.Count > 0)
            {
                DrabeTix.Data.Xml.ImageSource image = (DrabeTix.Data.Xml.ImageSource)field.Sources[0];

                // Suche eine Source mit derselben Guid
                for (int i = 0; i < field.ParentDocument.Sources.Count; i++)
                {
                    DrabeTix.Data.Xml.ImageSource currentImage = (DrabeTix.Data.Xml.ImageSource)field.ParentDocument.Sources[i];

                    System.Guid guid = image.Guid;
                    if (currentImage.Guid == guid)
                        return i;
                }
            }
            return -1; // none found
        }
	}
}
