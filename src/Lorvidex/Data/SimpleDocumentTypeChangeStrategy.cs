/*
 * Replaces a business document's model with a fresh one built from its current document type,
 * without keeping the old model as an alternative. The new model takes the old one's place among
 * the parent's child nodes, and each image is cloned into the new model's sources while its old
 * node is detached.
 */
using DrabeTix.Data.Xml;

namespace Lorvidex.Data
{
    public class SimpleDocumentTypeChangeStrategy : IDocumentTypeChangeStrategy
    {
        public void Change(BusinessDocument businessDocument)
        {
            Document newModel = new Document(businessDocument.Model.OwnerDataPool, businessDocument.DocumentType.SchemaItem.Name);
            businessDocument.DocumentType.SchemaItem.Schema.CompleteData(newModel, businessDocument.DocumentType.SchemaItem.GetBaseType().Name, DataState.Original);

            // Inserting before removing keeps the new model at the old model's index.
            int index = businessDocument.Model.ParentNode.ChildNodes.IndexOf(businessDocument.Model);

            businessDocument.Model.ParentNode.ChildNodes.Insert(index, newModel);
            businessDocument.Model.ParentNode.ChildNodes.Remove(businessDocument.Model);

            businessDocument.Model = newModel;

            foreach (BusinessImage businessImage in businessDocument.Images)
            {
                ImageSource imageSource = businessImage.CloneModel();
                businessDocument.Model.Sources.Add(imageSource);

                businessImage.Model.ParentNode.ChildNodes.Remove(businessImage.Model);

                businessImage.Model = imageSource;
            }
        }
    }
}
