using System.Collections;
using System.Collections.Generic;

namespace BELRAVEL
{
	/// <summary>
	/// The lines of a result, as .NET list and as COM collection.
	/// </summary>
	public class LineCollection : List<Line>, BELRAVEL.COM.ILineCollection
	{
		#region ILineCollection Members
		int COM.ILineCollection.Count => Count;

		COM.ILine COM.ILineCollection.this[int index] => this[index];

		IEnumerator COM.ILineCollection._NewEnum() => GetEnumerator();
		#endregion
	}
}
