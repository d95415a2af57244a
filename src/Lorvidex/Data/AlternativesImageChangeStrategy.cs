/*
 * When images are inserted into a business document, this code copies field values that were read
 * from those images. The values come from each image's current document model and from that
 * model's alternatives. They go into matching fields of the target that are still empty, in either
 * the target model or a same-named alternative. If no alternative of the needed type exists, one
 * is created. A field counts as coming from an image when its first source is an ImageSource whose
 * URL equals the image model's URL. Removal clears that first source and the zone of matching
 * fields in the target's alternatives.
 */
using System;
using DrabeTix.Data.Xml;
using Microsoft.Practices.Unity;


namespace Lorvidex.Data {

    /// <summary>
    /// The ImageChange strategy for documents that have alternatives.
    /// </summary>
    public class AlternativesImageChangeStrategy : IImageChangeStrategy
    {

        #region Public methods

        /// <summary>
        /// Each image's own document model is scanned first, then every alternative of it.
        /// RefreshFields runs once, after all images have been processed, not once per image.
        /// </summary>
        public void Insert(BusinessDocument businessDocument, BusinessImage[] businessImages, int position)
        {
            foreach (BusinessImage businessImage in businessImages)
            {
                Document document = businessImage.Document.Model;
                TransferFieldValues(businessDocument, businessImage, document);
                foreach (Document otherDocument in document.Alternatives)
                {
                    TransferFieldValues(businessDocument, businessImage, otherDocument);
                }
            }
            businessDocument.RefreshFields();
        }

        public void Remove(BusinessDocument businessDocument, BusinessImage[] businessImages)
        {
            foreach (BusinessImage businessImage in businessImages)
            {
                // Matching fields are looked for only in the alternatives of the target model;
                // this loop does not visit the model's own Fields collection.
                foreach (Document document in businessDocument.Model.Alternatives)
                {
                    foreach (Field field in document.Fields)
                    {
                        if (IsFieldSourceEqual(field, businessImage))
                        {
                            // IsFieldSourceEqual matched on Sources[0], so the entry removed is
                            // exactly the image source that matched. The zone is then reset to an
                            // empty rectangle.
                            field.Sources.Remove(field.Sources[0]);
                            field.Zone = System.Drawing.Rectangle.Empty;
                        }
                    }
                }
            }
        }

        #endregion

        #region Helpers
        /// <summary>
        /// For each field of otherDocument that came from the image, this finds the document with
        /// the same type name in the target. It then replaces the same-named field there with an
        /// imported copy of the source field. The replacement happens only when that target field
        /// exists and its value is null or empty, so values already present are kept.
        /// </summary>
        private void TransferFieldValues(BusinessDocument businessDocument, BusinessImage businessImage, Document otherDocument)
        {
            foreach (Field field in otherDocument.Fields)
            {
                if (IsFieldSourceEqual(field, businessImage))
                {
                    // The type is resolved per matching field. The first match may create the
                    // alternative, and later matches then find it by name.
                    Document document = GetOrCreateDocument(businessDocument.Model, businessDocument.Services.Resolve<ISchemaService>().GetDocumentType(otherDocument.Name));
                    Field documentField = GetField(document, field.Name);
                    if (documentField != null && string.IsNullOrEmpty(documentField.Value))
                    { 
                        // The field in the addition hasn't been filled, so transfer the value
                        DataPool dataPool = documentField.OwnerDataPool;
                        // ImportNode brings the source field's XML into the target's data pool.
                        // The copy is inserted at the old field's index before the old field is
                        // removed, so the position is kept. For example, with the old field at
                        // index 2, the copy goes in at 2, the old field shifts to 3, and removing
                        // it leaves the copy at 2.
                        Field newField = new Field(dataPool, dataPool.ImportNode(field).InnerXmlNode);
                        int index = documentField.ParentNode.ChildNodes.IndexOf(documentField);
                        documentField.ParentNode.ChildNodes.Insert(index, newField);
                        documentField.ParentNode.ChildNodes.Remove(documentField);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search with exact, case-sensitive name comparison. It returns the first match, or
        /// null when nothing matches, in which case the caller skips the transfer.
        /// </summary>
        private Field GetField(Document targetDocument, string name)
        {
            foreach (Field field in targetDocument.Fields)
            {
                if (field.Name == name)
                {
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// Lookup order: the document itself if its name equals the type name, then the first
        /// alternative with that name. Otherwise a new document is built from the type's schema
        /// item, completed from the schema with default data, and appended to Alternatives.
        /// </summary>
        private Document GetOrCreateDocument(Document document, DocumentTypeDescriptor documentTypeDescriptor)
        {
            if (document.Name == documentTypeDescriptor.Name)
            {
                return document;
            }
            else
            {
                // Try to resolve a document that's equally named to the document type
                foreach (Document alternative in document.Alternatives)
                {
                    if (alternative.Name == documentTypeDescriptor.Name)
                    {
                        return alternative;

                    }
                }

                // If not: create a new document for this particular type.
                var resultDocument = new Document(document.OwnerDataPool, documentTypeDescriptor.SchemaItem.Name);
                documentTypeDescriptor.SchemaItem.Schema.CompleteData(resultDocument, documentTypeDescriptor.SchemaItem.GetBaseType().Name, DataState.defaultData);
                document.Alternatives.Add(resultDocument);
                return resultDocument;
            }
        }

        /// <summary>
        /// Returns false in three cases: the field has no sources, its first source is not an
        /// ImageSource, or that source's Url is null or empty. Otherwise it compares the URL with
        /// the image model's URL using ordinal, case-sensitive equality. Only Sources[0] is ever
        /// consulted.
        /// </summary>
        private static bool IsFieldSourceEqual(Field field, BusinessImage businessImage)
        {
            if (field.Sources.Count == 0)
            {
                return false;
            }

            ImageSource source = field.Sources[0] as ImageSource;
            if (source == null || string.IsNullOrEmpty(source.Url))
            {
                return false;
            }

            return source.Url.Equals(businessImage.Model.Url);
        }

        #endregion

    }
}
