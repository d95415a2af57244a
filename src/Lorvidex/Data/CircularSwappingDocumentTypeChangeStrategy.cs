/*
 * Replaces a business document's model with one matching its current document type, keeping every
 * replaced model as an alternative so that switching back reuses earlier data. If an alternative
 * carries the schema item's name, it is detached and reused; otherwise a new model is built from
 * the schema. The new model takes the old one's place among its parent's child nodes and inherits
 * the old alternatives plus the old model itself, and each image is rebound to a source in the new
 * model.
 */
using System;

using DrabeTix.Data.Xml;

namespace Lorvidex.Data
{
    public class CircularSwappingDocumentTypeChangeStrategy : IDocumentTypeChangeStrategy
    {
        public void Change(BusinessDocument businessDocument)
        {
            if (businessDocument == null)
            {
                throw new ArgumentNullException("document");
            }

            Document newModel = null;

            foreach (Document alternative in businessDocument.Model.Alternatives)
            {
                if (alternative.Name == businessDocument.DocumentType.SchemaItem.Name)
                {
                    newModel = alternative;
                    break;
                }
            }

            if (newModel == null)
            {
                newModel = new Document(businessDocument.Model.OwnerDataPool, businessDocument.DocumentType.SchemaItem.Name);
                // A new model is completed with DataState.Original, unlike CreateDocument in
                // BusinessRoot, which uses DataState.Unknown.
                businessDocument.DocumentType.SchemaItem.Schema.CompleteData(newModel, businessDocument.DocumentType.SchemaItem.GetBaseType().Name, DataState.Original);
            }
            else
            {
                newModel.ParentNode.ChildNodes.Remove(newModel);
            }

            // Inserting before removing keeps the position. With the old model at index 2, the new
            // one goes to 2, the old shifts to 3 and is then removed.
            int index = businessDocument.Model.ParentNode.ChildNodes.IndexOf(businessDocument.Model);

            businessDocument.Model.ParentNode.ChildNodes.Insert(index, newModel);
            businessDocument.Model.ParentNode.ChildNodes.Remove(businessDocument.Model);

            // ToArray takes a copy so that the alternatives list can be changed inside the loop.
            foreach (Document doc in businessDocument.Model.Alternatives.ToArray())
            {
                businessDocument.Model.Alternatives.Remove(doc);
                newModel.Alternatives.Add(doc);
            }

            newModel.Alternatives.Add(businessDocument.Model);

            businessDocument.Model = newModel;

            //Use Images from old Model

            foreach (BusinessImage businessImage in businessDocument.Images)
            {
                // Sources are matched by Guid. A reused alternative may already hold the image; if
                // not, the image is cloned into the new model and its old node is detached from
                // its parent.
                ImageSource imageSource = GetExistingImage(newModel, businessImage);

                if (imageSource == null)
                {
                    imageSource = businessImage.CloneModel();
                    newModel.Sources.Add(imageSource);

                    businessImage.Model.ParentNode.ChildNodes.Remove(businessImage.Model);
                }

                businessImage.Model = imageSource;
            }
        }

        private static ImageSource GetExistingImage(Document document, BusinessImage businessImage)
        {
            foreach (ImageSource imageSource in document.Sources)
            {
                if (imageSource.Guid == businessImage.Model.Guid)
                {
                    return imageSource;
                }
            }
            return null;
        }
    }
}
