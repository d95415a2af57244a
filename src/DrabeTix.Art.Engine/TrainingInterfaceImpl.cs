/*
 * Implements the training interface by passing each call on to one Repository. The only extra work
 * is wrapping a document and its compiled bytes in DocumentData when adding, taking the document
 * out of the returned data pool, and unpacking an image into out parameters.
 */
using System;

using DrabeTix.Data.Xml;

using DrabeTix.Diagnostics.Tracing;

using DrabeTix.Art.Engine.Interface;
using DrabeTix.Art.Repository;

namespace DrabeTix.Art.Engine
{
    internal class TrainingInterfaceImpl : ITraining
    {
	    /// <summary>
	    /// Set only in the constructor; every method below works through this repository.
	    /// </summary>
	    private Repository						myRepository;

		public TrainingInterfaceImpl( Repository repository )
		{
			this.myRepository = repository;
		}

        /// <summary>
        /// Releases nothing. The repository passed in is not disposed here.
        /// </summary>
        public void Dispose()
        {
        }

        public int AddDocument( Document doc, byte[] compiledDocument )
        {
            // The compiled bytes are stored next to the XML document. The repository's return
            // value, a document ID, is passed back unchanged.
            DocumentData documentData = new DocumentData( doc, compiledDocument );
            return this.myRepository.AddDocument( documentData );
        }

	    public void ClearAllDocuments()
        {
            this.myRepository.ClearAllTables();
        }

		public Document[] GetAllDocuments( bool includeFields )
		{
			return this.myRepository.GetAllDocuments(includeFields);
		}

		public Document GetDocument( int docId, out byte[] compiledDocument )
        {
            // When the repository finds nothing, null is returned. compiledDocument then holds
            // whatever the repository wrote to it.
            DataPool myDataPool = this.myRepository.GetDocument( docId, out compiledDocument );
	        if( myDataPool == null )
		        return null;
	        // Only the first document of the pool's root node is returned.
	        return myDataPool.RootNode.Documents[0];
        }

		public bool  DocumentExists(int docId)
		{
			return myRepository.DocumentExists(docId);
		}

		public int GetDocumentCount()
		{
			return myRepository.GetDocumentCount();
		}

		public string GetDocumentCreationDate(int docId)
		{
			return myRepository.GetDocumentCreationDate(docId);
		}

		public int[] GetIDsOfAllDocuments()
		{
			// Returns the IDs the repository lists as active, which may not be every stored
			// document.
			return this.myRepository.GetAllIDsOfActiveDocuments();
		}
        
		public void GetImage( int docId, int imageIndex, out byte[] data, out Guid guid, out string type, out string name)
        {
            ImageV3 image = this.myRepository.GetImage( docId, imageIndex );
	        // When no image is found, every out value is set to null, or an all-zero Guid, so
	        // callers can test data for null.
	        if( image == null )
	        {
		        data = null;
		        guid = new Guid();
		        type = null;
		        name = null;
		        return;
	        }
	        data = image.Data;
	        guid = image.Guid;
	        type = image.ImageType;
	        name = image.Name;
        }

        public int GetImageCount( int docId )
        {
            return this.myRepository.GetImageCount( docId );
        }

        public void RemoveDocument( int docId )
        {
            this.myRepository.RemoveDocument( docId );
        }

        public void RenameDocument( int docId, string docName )
        {
            this.myRepository.RenameDocument( docId, docName );
        }

        public void UpdateDocument( DrabeTix.Data.Xml.Document doc )
        {
            this.myRepository.UpdateDocument( doc );
        }

        public void ResetUsageCounters()
        {
            this.myRepository.ResetUsageCounters();
        }

		public int UpdateState(int[] documentIds, string state)
		{
			// Returns the repository's result, an int, unchanged.
			return this.myRepository.UpdateState(documentIds, state);
		}
    }
	
}
