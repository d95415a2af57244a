using System.Runtime.InteropServices;

namespace BELRAVEL.COM
{
	/// <summary>
	/// IIndexFieldResultCollection.
	/// </summary>
	[ComVisible(true), Guid("15E07233-0464-4C2E-A54D-BC7545122476")]
	public interface IIndexFieldResultCollection : System.Collections.IEnumerable
	{
		#region Properties

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>The count.</value>
		[DispId(1)]
		int Count { get; }

		/// <summary>
		/// Gets the element at the specified index.
		/// </summary>
		[DispId(2)]
		IIndexFieldResult this[int index] { get; }

		/// <summary>
		/// Gets the enumerator for COM clients.
		/// </summary>
		/// <returns>The enumerator.</returns>
		[DispId(-4)]
		System.Collections.IEnumerator _NewEnum();

		#endregion Properties
	}
}
