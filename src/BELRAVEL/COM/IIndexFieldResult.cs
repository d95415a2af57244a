using System.Runtime.InteropServices;

namespace BELRAVEL.COM
{
	/// <summary>
	/// IIndexFieldResult.
	/// </summary>
	[ComVisible(true), Guid("68566914-F8FF-407D-B5AB-2FAC9DC0E9CE")]
	public interface IIndexFieldResult
	{
		#region Properties

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		[DispId(1)]
		string Name { get; }

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		[DispId(2)]
		IWord Value { get; }

		/// <summary>
		/// Gets the alternatives.
		/// </summary>
		/// <value>The alternatives.</value>
		[DispId(3)]
		IWordCollection Alternatives { get; }

		#endregion Properties
	}
}
