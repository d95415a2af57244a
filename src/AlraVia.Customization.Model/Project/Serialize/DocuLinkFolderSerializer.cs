/*
 * Serializer for a single DocuLink folder, registered under the name "DocuLinkFolder". Its Load
 * hands off to the base entity project part loading and returns that result unchanged.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.Enumerations;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Lib;

namespace AlraVia.Customization.Model.Project.Serialize
{
	public class DocuLinkFolderSerializer : EntityProjectPartSerializer
	{

		public DocuLinkFolderSerializer() : base("DocuLinkFolder")
		{

		}


		#region IModelObjectSerializer Members

		public override object Load(IModelItem item, object parentItem, object persistenceObject,
									 params object[] context)
		{
			// Only item, parent and persistence object reach base.Load; context is not forwarded.
			object result = base.Load(item, parentItem, persistenceObject);

			return result;
		}

		#endregion


	}
}
