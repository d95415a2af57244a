using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Xml.Configuration
{
	/// <summary>
	/// defines a composite format for a composite datatype
	/// </summary>
	[ComVisible(true)]
	[Guid("234FE407-A548-4d01-8308-731E534E5B01")]
	public interface ICompositeFormat : IFormat
	{
		#region properties
		/// <summary>
		/// gets an <see cref="ICompositeFormats"/> collection
		/// </summary>
		ICompositeFormats Formats { get; }
		/// <summary>
		/// access to the underlying xml element
		/// </summary>
		IXmlElement XmlElement { get; }
		#endregion
	}
}
