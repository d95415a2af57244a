using System.Collections;
using System.Collections.Generic;

namespace BELRAVEL
{
	/// <summary>
	/// The words of a result, as .NET list and as COM collection.
	/// </summary>
	public class WordCollection : List<Word>, BELRAVEL.COM.IWordCollection
	{
		#region IWordCollection Members
		int COM.IWordCollection.Count => Count;

		COM.IWord COM.IWordCollection.this[int index] => this[index];

		IEnumerator COM.IWordCollection._NewEnum() => GetEnumerator();
		#endregion
	}
}
