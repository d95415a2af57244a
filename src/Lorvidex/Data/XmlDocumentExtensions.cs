/*
 * Visits every element node of a document depth-first, each parent before its children, calling
 * the visitor once per element. Non-element nodes are skipped, and a null document or visitor
 * makes the call do nothing. The recursion depth matches the element nesting depth.
 */
namespace Lorvidex.Data
{
	using System;
	using System.Xml;

	public static class XmlDocumentExtensions
	{
		public static void IterateThroughAllNodes(this XmlDocument doc, Action<XmlNode> elementVisitor)
		{
			if (doc == null || elementVisitor == null)
				return;

			foreach (XmlNode node in doc.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					doIterateNode(node, elementVisitor);
				}
			}
		}

		private static void doIterateNode(XmlNode node, Action<XmlNode> elementVisitor)
		{
			elementVisitor(node);

			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType == XmlNodeType.Element)
				{
					doIterateNode(child, elementVisitor);
				}
			}
		}

	}
}
