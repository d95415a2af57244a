using System;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using System.Xml;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
	/// <summary>
	/// Collection serializer that turns the children of a view's "nodetypes" element into
	/// DocuLinkFolder items.
	/// </summary>
	public class DocuLinkFoldersSerializer : ModelItemCollectionSerializer
	{
		public DocuLinkFoldersSerializer()
			: base("DocuLinkFolders", new DocuLinkFolderSerializer())
		{
		}


		#region ModelObject Handling

		#region Load handling

		/// <summary>
		/// Method for serializing from database into the model.
		/// </summary>
		/// <param name="parentItem">The owner of the item that is going to be filled</param>
		/// <param name="item">The item that is going to be filled</param>
		/// <param name="persistenceObject">Data used to fill the given item</param>
		/// <param name="context">Array to give connection context</param>
		/// <returns>The loaded item</returns>
		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			IModelObjectSerializer fieldSerializer = GetSerializer("Field");
			IModelItemCollectionInternal loadedItem = item as IModelItemCollectionInternal;
			XmlNode persistenceData = persistenceObject as XmlNode;
			// persistenceObject must be an XmlNode; any other type or null fails here with a null
			// reference.
			foreach (XmlNode childNode in persistenceData.ChildNodes)
			{
				// Only "nodetype" children become folders; other child elements and text nodes are
				// skipped.
				if (childNode.Name == "nodetype")
				{
					DocuLinkFolder docuLinkFolder = new DocuLinkFolder(childNode);
					loadedItem.Add(docuLinkFolder);
					// The parent is set after adding, so the folder is already in the collection
					// when it gets its owner.
					docuLinkFolder.ParentItem = (IModelItem)loadedItem;
				}
			}


			return item;
		}
	}

	#endregion
	#endregion
}
