using System;
using System.Xml;

namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// Declared without public, so this interface is internal to its assembly and not reachable
	/// from COM.
	/// </summary>
	interface ISerializeableIndex
	{
		/// <summary>
		/// Type
		/// </summary>
		string Type{get;}
    
        /// <summary>
        /// Serialize
        /// </summary>
        /// <param name="writer"></param>
		void Serialize(XmlWriter writer);

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="reader"></param>
		void Deserialize(XmlReader reader);
	}
}
