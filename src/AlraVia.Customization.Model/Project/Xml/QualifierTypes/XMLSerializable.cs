using System.Xml;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	/// Allows each service type to construct the XMLnode representation
	/// of itself.  This is what allows inheritance of DXCompareType to 
	/// evolve as a fully elaborated node.
	/// </summary>
	public interface XMLSerializable {

        /// <summary> Construct and return DOM element for this element
        ///	@param document Used for element construction
        /// @return newly constructed DOM element
        /// 
        /// Causes the object to construct a DOM Element that is equivalent to its structure
        /// </summary>
        XmlElement toDOM(XmlDocument document);
		
		/// <summary> Parse DOM Element node into service types
		/// @param node DOM Element node to parse
		///	
		/// Causes the object to construct its elements from the DOM Element structure        
		/// </summary>
		void parseDOM(XmlNode node);
	}
}
