/*
 * Presents the child nodes of a descriptor's XML element as a collection of parameters, reading
 * and changing that element directly rather than the list CollectionBase keeps. Each access wraps
 * nodes in new Parameter objects, so two wrappers for one node are different objects; IndexOf and
 * Contains therefore compare the wrapped nodes by reference. Indices and Count cover all child
 * nodes, text and comment nodes included.
 */
using System;
using System.Xml;
using System.Collections;

namespace DrabeTix.Runtime.Sitemap
{
	/// <summary>
	/// Zusammenfassung für Parameters.
	/// </summary>
	public class Parameters : CollectionBase, IParameters 
	{
		private IDescriptor descriptor;

		/// <summary>
		/// The descriptor's InnerXml is read on each call and never cached, so the descriptor may
		/// attach its element after this object is built.
		/// </summary>
		public Parameters(IDescriptor descriptor)
		{
			if (descriptor == null)
			{
				throw new Exception("Cannot initialize parameters, descriptor is null");
			}
			this.descriptor = descriptor;
		}

		public IParameter this[int index]
		{
			get 
			{ 
				XmlNode newChild = descriptor.InnerXml.ChildNodes[index];
				return new Parameter(newChild); 
			}
			set 
			{ 
				if (value.InnerXml == null)
				{
					throw new Exception("Parameter has no valid InnerXml.");
				}
				descriptor.InnerXml.ReplaceChild(value.InnerXml, descriptor.InnerXml.ChildNodes[index]);
			}
		}

		public IParameter this[String key]
		{
			// Reading has a side effect: when the key, evaluated as an XPath relative to the
			// element, matches nothing, a child element named by the key is created and appended,
			// so the key must also be a valid element name.
			get 
			{
				XmlNode node = descriptor.InnerXml.SelectSingleNode(key);
				if (node == null)
				{
					node = descriptor.InnerXml.OwnerDocument.CreateElement(key);
					descriptor.InnerXml.AppendChild(node);
				}
				return new Parameter(node);
			}
			set 
			{
				XmlNode node = descriptor.InnerXml.SelectSingleNode(key);
				if (node == null)
				{
					throw new Exception("key not found");
				}
				if (value.InnerXml == null)
				{
					throw new Exception("Parameter has no valid InnerXml.");
				}
				descriptor.InnerXml.ReplaceChild(value.InnerXml, node);
			}
		}

		public IParameter CreateParameter(string key)
		{
			XmlNode newNode = descriptor.InnerXml.OwnerDocument.CreateElement(key);
			
			descriptor.InnerXml.AppendChild(newNode);
			return new Parameter(newNode);
		}

		public ArrayList SelectAllParameters(string key)
		{	
			
			XmlNodeList nodes = descriptor.InnerXml.SelectNodes(key);
			ArrayList output = new ArrayList();
			foreach (XmlNode node in nodes)
			{
				output.Add(new Parameter(node));
			}

			return output;
		}

		/// <summary>
		/// Returns the child count after appending, one past the new node's index; with two
		/// children already present it returns 3.
		/// </summary>
		public int Add(IParameter value)
		{
			descriptor.InnerXml.AppendChild(value.InnerXml);
			return descriptor.InnerXml.ChildNodes.Count;		
		}
		public int IndexOf(IParameter value)
		{
			int i = 0;
			foreach (XmlNode node in descriptor.InnerXml.ChildNodes)
			{
				if ((object)(value.InnerXml) == (object) node )
				{
					return i;
				}
				i++;
			}
			return -1;
		}
		public void Insert(int index, IParameter value)
		{
			descriptor.InnerXml.InsertBefore(value.InnerXml, descriptor.InnerXml.ChildNodes[index]);
		}
		public void Remove(IParameter value)
		{
			descriptor.InnerXml.RemoveChild(value.InnerXml);
		}
		public bool Contains(IParameter value)
		{
			foreach (XmlNode node in descriptor.InnerXml.ChildNodes)
			{
				if ((object)(node) == (object)(value.InnerXml))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Declared with new, so code that holds the object as CollectionBase gets the base count
		/// instead of this one.
		/// </summary>
		public new int Count
		{
			get { return descriptor.InnerXml.ChildNodes.Count; }
		}

		public new IEnumerator GetEnumerator()
		{
			ArrayList output = new ArrayList();
			foreach (XmlNode node in descriptor.InnerXml.ChildNodes)
			{
				output.Add(new Parameter(node));
			}
			return output.GetEnumerator();
		}

		protected override void OnInsert(int index, Object value)
		{
		}
		protected override void OnRemove(int index, Object value)
		{
		}
		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
		}
		
	}
}
