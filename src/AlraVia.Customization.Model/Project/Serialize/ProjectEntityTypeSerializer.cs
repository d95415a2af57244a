/*
 * Creates one project entity type reference from its identifier string. A string persistence
 * object always yields a new reference in state NEW under the given parent, replacing any passed
 * item. Anything else returns the passed item, or null.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model.Project.WS;

namespace AlraVia.Customization.Model.Project.Serialize
{
	public class ProjectEntityTypeSerializer : AbstractModelObjectSerializer
	{
		public ProjectEntityTypeSerializer() : base("ProjectEntityType")
		{
		}

		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			ProjectEntityTypeEx projectEntityType = item as ProjectEntityTypeEx;
			string entityTypeIdentifier = persistenceObject as string;

			if (entityTypeIdentifier != null)
			{
				projectEntityType = new ProjectEntityTypeEx(entityTypeIdentifier, ModelItemState.NEW);
				projectEntityType.ParentItem = (parentItem as IModelItem);
			}

			return projectEntityType;
		}
	}
}
