/*
 * Keeps attribute proxies keyed by name and serves them through IAttributeBuffer, which the
 * attribute container fills and flushes. Reads unwrap IndexingPair values to their inner Value.
 * Writes update an existing proxy or add a new AttributeProxy.
 */
using System.Collections.Generic;
using System.Resources;
using Nordaza.Scan.App.Scripting;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Summary description for AttributeBuffer.
	/// </summary>
	class AttributeBuffer : Dictionary<string, IAttributeProxy>, IAttributeBuffer
	{
		#region IAttributeBuffer Members

		public object GetAttributeNames()
		{
			return this.Keys;
		}

		public object GetAttribute(string attributeName)
		{
            // A name not in the buffer throws KeyNotFoundException from the dictionary indexer,
            // unlike AttributesProxy's indexer, which returns an empty string.
            if (this[attributeName].Value is IndexingPair)
                return (this[attributeName].Value as IndexingPair).Value;

			return this[attributeName].Value;
		}

		public void SetAttribute(string attributeName, object value)
		{
			if (this.ContainsKey (attributeName))
				this[attributeName].SetValue (value);
			else
				this[attributeName] = new AttributeProxy (attributeName, value);
		}

		#endregion
	}
}
