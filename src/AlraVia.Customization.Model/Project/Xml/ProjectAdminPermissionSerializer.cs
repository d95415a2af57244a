/*
 * Creates a project admin permission from a web-service entity, or fills one from an XML node by
 * parsing its entity properties and then its content. Any other input returns the item as cast,
 * possibly null.
 */
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.Util;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.DataDict;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.WSService;
using System.Xml;

namespace AlraVia.Customization.Model.Project.Xml
{
	public class ProjectAdminPermissionSerializer : EntityProjectPartSerializer
	{
		public ProjectAdminPermissionSerializer()
			: base("ProjectAdminPermission")
		{
		}

		public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
		{
			ProjectAdminPermission projectAdminPermission = item as ProjectAdminPermission;
			// A WSEntity replaces any passed item with a new permission that wraps it.
			if (persistenceObject is WSEntity)
			{
				WSEntity persistenceObject2 = persistenceObject as WSEntity;
				projectAdminPermission = new ProjectAdminPermission(persistenceObject2);
			}
			else if (persistenceObject is XmlNode)
			{
				XmlNode xmlNode = persistenceObject as XmlNode;
				// The XML path reuses a given item and creates a new permission only when none was
				// passed.
				if (projectAdminPermission == null)
				{
					projectAdminPermission = new ProjectAdminPermission();
				}
				base.ParseEntityPropertiesXml(projectAdminPermission, xmlNode);
				base.ParseContentXml(projectAdminPermission, xmlNode);
			}
			return projectAdminPermission;
		}
	}
}
