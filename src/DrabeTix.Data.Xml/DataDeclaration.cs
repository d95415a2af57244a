/*
 * Wraps a node that reports no attributes and cannot be searched. Attribute reads find nothing,
 * attribute writes and renaming throw, and the XPath selections return null.
 */
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for DataDeclaration.
	/// </summary>
	public class DataDeclaration : DataNode
	{
		public DataDeclaration(DataPool dataPool,XmlNode xmlNode) : base(dataPool,xmlNode)
		{
		}

		#region overridden methods
		public override string GetAttribute(string name)
		{
			return string.Empty;
		}

		public override bool HasAttribute(string name)
		{
			return false;
		}

		public override bool HasAttributes
		{
			get { return false; }
		}

		public override void SetAttribute(string name, string value)
		{
			// A plain Exception is thrown, so callers can only catch it as Exception.
			throw new System.Exception("Setting attribute at DataDeclaration node is not allowed.");
		}

		public override void RemoveAttribute(string name)
		{
			throw new System.Exception("Removing attribute at DataDeclaration node is not allowed.");
		}

		public override void Rename(string newName)
		{
			throw new System.Exception("Renaming DataDeclaration node is not allowed.");
		}

		public override DataNodeCollection SelectNodes(string xpath)
		{
			// Returns null rather than an empty collection, so callers must check for null before
			// they iterate.
			return null;
		}

		public override IDataNode SelectSingleNode(string xpath)
		{
			return null;
		}
		#endregion
	}
}
