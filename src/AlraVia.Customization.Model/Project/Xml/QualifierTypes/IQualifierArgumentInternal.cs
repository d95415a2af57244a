using System.Text;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	/// Interface to access internal methods of a Qualifier Argument.
	/// </summary>
	public interface IQualifierArgumentInternal
	{
		/// <summary>
		/// Returns the identifier of this argument.
		/// </summary>
		string getIdentifier();
		/// <summary>
		/// Appends to the given buffer and returns it, so calls can be chained.
		/// </summary>
		StringBuilder toXML(StringBuilder buffer);
	}
}
