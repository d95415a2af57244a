/*
 * Buffer packs lists of ushort document links into one fixed-size array, each list stored as a
 * count slot followed by its entries. Buffers chains Buffer instances of equal capacity, so a
 * single global offset maps to a buffer index and a local offset. RemoveDocumentLink never shrinks
 * a list: it marks entries with the ushort.MaxValue sentinel, and GetDocumentLinks filters them
 * out when reading.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Act.Core {

	/// <summary>
	/// Stores lists of document links one after the other, each list
	/// preceded by its length. Removed links are marked with ushort.MaxValue.
	/// </summary>
	[Serializable]
	internal class Buffer {
		/// <summary>
		/// Total ushort slots in data; CanAppend's strict comparison always leaves at least one
		/// slot unused.
		/// </summary>
		private int capacity;
		private int length;
		private ushort[] data;

		internal Buffer( int capacity ) {
			this.length = 0;
			this.capacity = capacity;
			this.data = new ushort[capacity];
		}

		internal int Length {
			get {
				return length;
			}
		}

		/// <summary>
		/// Offset must point at a count slot. BlockCopy counts bytes, hence the ×2. Example: data
		/// [3,5,MaxValue,9] at offset 0 returns [5,9].
		/// </summary>
		internal ushort[] GetDocumentLinks( int offset ) {
			ushort count = data[offset];
			ushort[] links = new ushort[count];
			System.Buffer.BlockCopy( data, (offset + 1) * 2, links, 0, count * 2 );

			int removedCount = 0;
			foreach( ushort link in links ) {
				if( link == ushort.MaxValue ) {
					removedCount++;
				}
			}

			if( removedCount > 0 ) {
				ushort[] remaining = new ushort[count - removedCount];
				int k = 0;
				foreach( ushort link in links ) {
					if( link != ushort.MaxValue ) {
						remaining[k++] = link;
					}
				}
				links = remaining;
			}

			return links;
		}

		internal bool CanAppend( int size ) {
			// One extra slot holds the count. Example: capacity 10, length 4, size 5 gives 10, not
			// below 10, so false.
			return size + 1 + length < capacity;
		}

		internal int AppendDocumentLinks( ushort[] documentLinks ) {
			if( documentLinks.Length + 1 + Length >= capacity ) {
				throw new OverflowException("AppendDocumentLinks");
			}

			// The returned offset is the count slot, which GetDocumentLinks and RemoveDocumentLink
			// expect.
			int offset = Length;
			data[length] = (ushort)documentLinks.Length;
			System.Buffer.BlockCopy( documentLinks, 0, data, (length + 1) * 2, documentLinks.Length * 2 );
			length += documentLinks.Length + 1;

			return offset;
		}

		/// <summary>
		/// The count slot is left unchanged. Entries greater than the removed link are decremented,
		/// and the return value counts the entries not marked removed.
		/// </summary>
		internal int RemoveDocumentLink( int offset, ushort documentLink ) {
			int count = data[offset];
			int end = offset + count + 1;
			int remainingCount = 0;

			for( int i = offset + 1; i < end; i++ ) {
				if( data[i] == documentLink ) {
					data[i] = ushort.MaxValue;
				} else {
					// links behind the removed one move down by one
					if( data[i] > documentLink && data[i] != ushort.MaxValue ) {
						data[i]--;
					}
					if( data[i] != ushort.MaxValue ) {
						remainingCount++;
					}
				}
			}

			return remainingCount;
		}

		/// <summary>
		/// Afterwards capacity equals length, so CanAppend returns false for every size.
		/// </summary>
		internal void ReduceCapacity() {
			ushort[] reduced = new ushort[length];
			System.Buffer.BlockCopy( data, 0, reduced, 0, length * 2 );
			data = reduced;
			capacity = length;
		}
	}

	/// <summary>
	/// A growing sequence of buffers of equal capacity addressed by a global offset.
	/// </summary>
	[Serializable]
	internal class Buffers {
		private int capacity;
		private List<Buffer> BufferArray = new List<Buffer>();

		internal Buffers( int capacity ) {
			this.capacity = capacity;
		}

		internal int AppendDocumentLinks( ushort[] documentLinks ) {
			Buffer buffer;
			if( BufferArray.Count == 0 || !BufferArray[BufferArray.Count - 1].CanAppend( documentLinks.Length ) ) {
				buffer = new Buffer( capacity );
				BufferArray.Add( buffer );
			} else {
				buffer = BufferArray[BufferArray.Count - 1];
			}

			// Local offset plus preceding capacity. Example: capacity 100, second buffer, local 7
			// gives 107.
			return buffer.AppendDocumentLinks( documentLinks ) + (BufferArray.Count - 1) * capacity;
		}

		internal ushort[] GetDocumentLinks( int offset ) {
			// This inverts the append mapping: 107 / 100 gives buffer 1, local offset 7.
			int bufferIndex = offset / capacity;
			Buffer buffer = BufferArray[bufferIndex];
			offset -= bufferIndex * capacity;
			return buffer.GetDocumentLinks( offset );
		}

		internal int RemoveDocumentLink( int offset, ushort documentLink ) {
			int bufferIndex = offset / capacity;
			Buffer buffer = BufferArray[bufferIndex];
			offset -= bufferIndex * capacity;
			return buffer.RemoveDocumentLink( offset, documentLink );
		}

		internal void ReduceCapacity() {
			foreach( Buffer buffer in BufferArray ) {
				buffer.ReduceCapacity();
			}
		}
	}
}
