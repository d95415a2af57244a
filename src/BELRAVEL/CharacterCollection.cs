/*
 * Stores characters in a generic list and exposes them to COM callers; the interface's count,
 * indexer and enumerator each forward to the inherited list members.
 */
using System.Collections;
using System.Collections.Generic;

namespace BELRAVEL
{
	/// <summary>
	/// <para>Represents a collection of <see cref="BELRAVEL.ICharacter" />.</para>
	/// </summary>
	public class CharacterCollection : List<Character>, BELRAVEL.COM.ICharacterCollection
	{
		#region ICharacterCollection Members
		int COM.ICharacterCollection.Count {
			get
			{
				return Count;
			}
		}
		COM.ICharacter COM.ICharacterCollection.this[int index] {
			get
			{
				return this[index];
			}
		}

		IEnumerator COM.ICharacterCollection._NewEnum() {
			return GetEnumerator();
		}   
		#endregion
	}
}
