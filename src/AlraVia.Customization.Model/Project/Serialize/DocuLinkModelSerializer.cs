/*
 * Loads the project's DocuLink model and supplies the persistence data for its views. Load decides
 * whether a model exists, either from the project flag or by finding a DocuLinkView among the
 * project's web service entities, and creates one only when the caller passed none.
 * GetPersistenceSubObject fetches those entities from the edit context for the registered views
 * collection serializer.
 */
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using SER = AlraVia.Cafe.Model.Serialize;
using XML = System.Xml;
using WS = AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Xml;

namespace AlraVia.Customization.Model.Project.Serialize
{
	/// <summary>
	/// Serializer class for the DocuLinkModel instance.
	/// <br/>Adds serializers for DocuLink views.
	/// </summary>
	public class DocuLinkModelSerializer : SER.AbstractModelObjectSerializer
	{
		public DocuLinkModelSerializer() : base("DocuLinkModel")
		{
			// The entity type identifier given here is the same one Load tests for when deciding
			// whether the model exists.
			base.AddSerializer(new EntityProjectPartCollectionSerializer("DocuLinkViews", new DocuLinkViewSerializer(), "nordaza.Customization:DocuLinkView"));
		}

		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			// Expected to be the project's entities keyed by string; it is only scanned when the
			// project flag is off.
			IDictionary<string, WSService.WSEntity> list = persistenceObject as IDictionary<string, WSService.WSEntity>;

			#region edit context - only load if DocuLinkViews in database
			WS.ProjectEx projectEx = parentItem as WS.ProjectEx;
			bool loadDocuLinkModel = projectEx.DocuLinkFoldersEnabled;
			if (!loadDocuLinkModel)
			{
				foreach (KeyValuePair<string, WSService.WSEntity> entry in list)
				{
					if (entry.Value.entityTypeIdentifier == "nordaza.Customization:DocuLinkView")
					{
						loadDocuLinkModel = true;
						break;
					}
				}
			}
			#endregion

			WS.DocuLinkModelEx result = item as WS.DocuLinkModelEx;
			// An existing item is returned as it is. With no item and no DocuLink views, Load
			// returns null and no model is created.
			if (result == null && loadDocuLinkModel)
			{
				result = new WS.DocuLinkModelEx(projectEx, ModelItemState.NEW);
				result.Connected = true;
			}

			return result;
		}

		public override object GetPersistenceSubObject(object modelObject, string attributeName)
		{
			object result = null;

			switch (attributeName)
			{
				case "DocuLinkViews":
					{
						#region edit context
						WS.ProjectEx projectEx = AbstractModelItem.GetParentItemOfType(modelObject as IModelItem, typeof(IProject)) as WS.ProjectEx;
						AlraVia.Customization.Model.WS.EditContext editContext = AlraVia.Customization.Model.WS.CustomizationModel.GetModel().EditContext as AlraVia.Customization.Model.WS.EditContext;
						result = editContext.GetWSProjectEntities(projectEx.Identifier, true, true);
						#endregion
						break;
					}
				default:
					{
						result = base.GetPersistenceSubObject(modelObject, attributeName);
						break;
					}
			}

			return result;
		}
	}
}
