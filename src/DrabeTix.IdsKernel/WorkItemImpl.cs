/*
 * Serialises a work item to XML. It exports three data sections into an export stream made by the
 * factory database, parses the result, and normalises the XML declaration.
 */
using System.Security;
using System.Security.Permissions;
using System.Xml;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class WorkItemImpl : DrabeTix.IdsKernel.NodeImpl, IdsKernel.IWorkItem
	{
		public virtual XmlDocument ToXml() {
			XmlDocument retVal;
			IExportStream strm = ApplicationManager.Application.FactoryDatabase.Create("ExportStream") as IExportStream;
			exportData(strm, 7u);
			exportData(strm, 1u);
			exportData(strm, 8u);
			string aStr = strm.Get;

			retVal = new XmlDocument();
			retVal.LoadXml(strm.Get);
			strm.destroy();

			int i;
			// Removes the first declaration found, if any, and inserts a version 1.0 UTF-8
			// declaration ahead of every other node, so the output starts with the same
			// declaration each time.
			XmlDeclaration nodedecl = retVal.CreateXmlDeclaration("1.0", "utf-8", null);
			for (i = 0; i < retVal.ChildNodes.Count; ++i)
				if (retVal.ChildNodes[i].NodeType == XmlNodeType.XmlDeclaration) {
					retVal.RemoveChild(retVal.ChildNodes[i]);
					break;
				}
			retVal.InsertBefore(nodedecl, retVal.ChildNodes[0]);
			return retVal;
		}

		public WorkItemImpl() { }
	}
} 
