using System;
using System.IO;

namespace AlraVia.Imaging.LLAPI.Base {
	/// <summary>
	/// Livelink list of record arrays.
	/// Serializes as &lt;obj,obj,obj....&gt;
	/// </summary>
	[Serializable]
	public class LLRecArrayList : LLList {
		/// <summary>
		/// Char that identifies this type when serialized
		/// </summary>
		public const char TYPE_CHAR = '<';
		/// <summary>
		/// The type marker and the list opener are the same character, '&lt;'.
		/// </summary>
		private const char LIST_OPEN_CHAR = '<';
		private const char LIST_CLOSE_CHAR = '>';

		/// <summary>
		/// Constructor for blank LivelinkList
		/// </summary>
		public LLRecArrayList() {
		}

		/// <summary>
		/// Constructor for LivelinkList with a specified capacity
		/// </summary>
		/// <param name="capacity">Desired capacity of the list</param>
		public LLRecArrayList(int capacity)
			: base(capacity) {
		}

		/// <summary>
		/// Serializes the header of the list to the text writer
		/// </summary>
		/// <param name="writer">Text writer to serialize to</param>
		protected override void SerializeHeader(TextWriter writer) {
			// No separator follows the opener, because LLCollectionBase writes a leading one only
			// for LLAssoc and LLResponseAssoc. Two items give <a,b>, and an empty list gives <>.
			writer.Write(LIST_OPEN_CHAR);
		}

		/// <summary>
		/// Gets the char used to close the list (describes the end of the list)
		/// </summary>
		protected override char EndChar {
			get {
				return LIST_CLOSE_CHAR;
			}
		}
	}
}
