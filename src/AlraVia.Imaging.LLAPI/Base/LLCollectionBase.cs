using System;
using System.Collections;
using System.IO;
namespace AlraVia.Imaging.LLAPI.Base {
	/// <summary>
	/// Base class for Livelink objects that are collections (LLList, LLAssoc...)
	/// </summary>
	[Serializable]
	public abstract class LLCollectionBase : LLValue {
		/// <summary>
		/// The character used to separate items when serialized
		/// </summary>
		protected internal const char ITEM_SEPARATOR = ',';

		/// <summary>
		/// Constructor, initializes the object to a collection of some sort
		/// </summary>
		/// <param name="collection">Collection to wrap in the LLCollectionBase object</param>
		protected LLCollectionBase(ICollection collection)
			: base(collection) {
		}

		/// <summary>
		/// Deserializes the header of the collection item
		/// </summary>
		/// <param name="streamReader">Stream Reader, assumed to be positioned at the opening brace of the collection</param>
		/// <param name="deserializationParameters">Deserialization parameters provided by Session object.</param>
		protected abstract void DeserializeHeader(PeekableBinaryReader streamReader,
			DeserializationParameters deserializationParameters);

		/// <summary>
		/// Serializes the header of the collection item
		/// </summary>
		/// <param name="writer">TextWriter to serialize to</param>
		protected abstract void SerializeHeader(TextWriter writer);

		/// <summary>
		/// Gets the character that marks the end of the collection
		/// </summary>
		protected abstract char EndChar {
			// Written after the last item and used by Deserialize to stop reading items, so it
			// must match the character that closes this type on the wire.
			get;
		}

		/// <summary>
		/// Deserializes an item in the collection
		/// </summary>
		/// <param name="streamReader">Stream Reader</param>
		/// <param name="deserializationParameters">Deserialization parameters provided by Session object.</param>
		protected abstract void DeserializeItem(PeekableBinaryReader streamReader,
			DeserializationParameters deserializationParameters);

		/// <summary>
		/// This method serializes the item based on where it is in the enumeration.
		/// </summary>
		/// <param name="writer">Text writer to serialize to</param>
		/// <param name="iter">Enumerator, positioned to a valid element.</param>
		/// <param name="serializationParameters">Serialization parameters supplied by the session object.</param>
		protected abstract void SerializeItem(TextWriter writer, IEnumerator iter,
			SerializationParameters serializationParameters);

		#region System.Object overrides
		/// <summary>
		/// Tests two LLCollectionBase objects for equality
		/// </summary>
		/// <param name="obj">Object to compare this object to</param>
		/// <returns>true if the objects match, false otherwise</returns>
		public override bool Equals(object obj) {
			return Equals(obj as LLCollectionBase);
		}

		/// <summary>
		/// Tests two LLCollectionBase objects for equality
		/// </summary>
		/// <param name="other">Object to compare this object to</param>
		/// <returns>true if the objects match, false otherwise</returns>
		public bool Equals(LLCollectionBase other) {
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;

			if (m_value == null)
				return other.m_value == null;
			if (other.m_value == null)
				return false;

			ICollection lhs = (ICollection)m_value;
			ICollection rhs = (ICollection)other.m_value;
			if (lhs.Count != rhs.Count)
				return false;

			// Same number of elements, so enumerate over both sides
			// and compare each element of the left hand side with the
			// corresponding element of the right hand side
			IEnumerator rhse = rhs.GetEnumerator();
			// Elements are compared in enumeration order, so a list [1, 2] does not equal [2, 1].
			// LLDictionaryBase replaces this with key-based matching.
			foreach (object obj in lhs) {
				if (!rhse.MoveNext())
					return false;

				if (obj == null) {
					if (rhse.Current != null)
						return false;
				} else if (!obj.Equals(rhse.Current)) {
					return false;
				}
			}

			// Counts already matched; this also fails if rhs enumerates more items than lhs.
			return !rhse.MoveNext();
		}

		/// <summary>
		/// Retrieves a hash code for this object
		/// </summary>
		/// <returns>Hash value for object</returns>
		public override int GetHashCode() {
			if (m_value == null)
				return 0;
			// Equals compares the elements, so two equal collections have the same count.
			return ((ICollection)m_value).Count;
		}
		#endregion

		#region LLValue overrides

		/// <summary>
		/// Serializes the collection (overrides LLValue abstract method)
		/// </summary>
		/// <param name="writer">Writer to serialize to</param>
		/// <param name="serializationParameters">Serialization parameters for the session.</param>
		protected override void SerializeValue(TextWriter writer,
				SerializationParameters serializationParameters) {
			// Output is the header, then the items separated by ITEM_SEPARATOR, then EndChar. An
			// empty collection writes only the header and EndChar.
			SerializeHeader(writer);

			// TypeChar indicates start of an enumeration, and that it 
			// isn't allowed to be empty, so only serialize a separator
			// if there is more than one element.  This is because
			// serializing an empty string next to an item separator is
			// basically indicating an extra item in the collection.
			ICollection collection = (ICollection)m_value;
			IEnumerator iter = collection.GetEnumerator();
			if (iter.MoveNext()) {
				// LLRecArray, although derived from LLDictionaryBase, gets no leading separator.
				// Any other type that needs one has to be added to this test.
				if (this is LLAssoc || this is LLResponseAssoc) {
					// LLAssoc is the only type that can serialize the
					// separator between that start character and enumeration
					// start character
					writer.Write(ITEM_SEPARATOR);
				}

				SerializeItem(writer, iter, serializationParameters);

				while (iter.MoveNext()) {
					writer.Write(ITEM_SEPARATOR);
					SerializeItem(writer, iter, serializationParameters);
				}
			}
			writer.Write(EndChar);
		}

		/// <summary>
		/// Deserializes an object from Livelink serialized form (overrides LLValue abstract method)
		/// </summary>
		/// <param name="streamReader">Stream Reader</param>
		/// <param name="deserializationParameters">Deserialization parameters provided by Session object.</param>
		/// <exception cref="LapiException">An error occurred deserializing the integer from Livelink form</exception>
		public override void Deserialize(PeekableBinaryReader streamReader,
			DeserializationParameters deserializationParameters) {
			DeserializeHeader(streamReader, deserializationParameters);

			// Items are read until EndChar is peeked. A separator before an item is skipped,
			// including the one LLAssoc writes before its first item, so both layouts parse.
			while ((char)streamReader.PeekChar() != EndChar) {
				char peek = (char)streamReader.PeekChar();
				// For collections, arguments are separated by comma characters
				if (peek == ITEM_SEPARATOR)
					streamReader.ReadChar();

				DeserializeItem(streamReader, deserializationParameters);
			}

			// Discard the 'endChar'
			char c = streamReader.ReadChar();
		}
		#endregion

		#region Protected Members

		/// <summary>
		/// Call this method to serialize a single value.  This method handles
		/// serializing a null item by serializing a '?' character
		/// </summary>
		/// <param name="writer">Serialization object.</param>
		/// <param name="value">Item to serialize</param>
		/// <param name="serializationParameters">
		/// Serialization parameters supplied by the session object.
		/// Typically this is passed into the overloaded SerializeItem method.
		/// </param>
		protected void SerializeItemValue(TextWriter writer, LLValue value,
			SerializationParameters serializationParameters) {
			// A null item is written as '?' so it still occupies its place between separators.
			if (value == null) {
				writer.Write('?');
				return;
			}

			value.Serialize(writer, serializationParameters);
		}

		#endregion
	}
}
