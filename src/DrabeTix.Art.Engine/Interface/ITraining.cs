using System;
using System.Linq;

using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Engine.Interface
{
    /// <summary>
    /// Provides functionality to access trainig document data base
    /// </summary>
    public interface ITraining : IDisposable
    {
        /// <summary>
        /// Adds a document to the trainig document data base and returns a unique 
        /// id for the document.
        /// </summary>
        /// <param name="doc">The document to add</param>
        /// <param name="compiledDocument">The compiled document</param>
        int AddDocument(Document doc, byte[] compiledDocument);

        /// <summary>
        /// Clears (removes) all documents from the trainingdocument data base
        /// </summary>
        void ClearAllDocuments();

        /// <summary>
        /// Returns all documents from the training document data base in an array
        /// </summary>
        /// <param name="includeFields">If true fields will be included</param>
        /// <returns>The documents from the training document data base in an array</returns>
        Document[] GetAllDocuments(bool includeFields);

        /// <summary>
        /// Gets a document from the training document data base by a specified doc id.
        /// </summary>
        /// <param name="docId">The doc id</param>
        /// <param name="compiledDocument">The compiled document</param>
        Document GetDocument(int docId, out byte[] compiledDocument);
        
        /// <summary>
        /// Determines whether a specified doc id exists.
        /// </summary>
        /// <param name="docId">The doc id</param>
        bool DocumentExists(int docId);

        /// <summary>
        /// Gets the number of documents
        /// </summary>
        int GetDocumentCount();

        /// <summary>
        /// Gets the document creation date.
        /// </summary>
        /// <param name="docId">The doc id</param>
        string GetDocumentCreationDate(int docId);
        /// <summary>
        /// Gets the IDs of all documents.
        /// </summary>
        int[] GetIDsOfAllDocuments();
        /// <summary>
        /// Gets an image from the trainig data storage.
        /// </summary>
        /// <param name="docId">The doc id</param>
        /// <param name="imageIndex">Index of the image.</param>
        /// <param name="data">The image data</param>
        /// <param name="guid">The GUID</param>
        /// <param name="type">The type</param>
        /// <param name="name">The name</param>
        void GetImage(int docId, int imageIndex, out byte[] data, out Guid guid, out string type, out string name);

        /// <summary>
        /// Gets the number of image attachments.
        /// </summary>
        /// <param name="docId">The doc id</param>
        int GetImageCount(int docId);

        /// <summary>
        /// Removes a specified document
        /// </summary>
        /// <param name="docId">The  doc id</param>
        void RemoveDocument(int docId);

        /// <summary>
        /// Renames the document and stores the new name in the trainig data storage.
        /// </summary>
        /// <param name="docId">The  doc id</param>
        /// <param name="docName">New name to store</param>
        void RenameDocument(int docId, string docName);

        /// <summary>
        /// Updates the document and stores any changes in the training data storage.
        /// </summary>
        /// <param name="doc">Document to be updated</param>
        void UpdateDocument(Document doc);

        /// <summary>
        /// Resets the usage counters.
        /// </summary>
        void ResetUsageCounters();
        /// <summary>
        /// Sets the given state on the documents whose ids are listed in documentIds. The interface
        /// leaves open what the returned int stands for, and how an empty array, a null state,
        /// duplicate ids or ids that do not exist are handled, so callers should not assume any of
        /// these.
        /// </summary>
        int UpdateState(int[] documentIds, string state);
    }
}
