/*
 * Keeps a sorted list of feature strings, each linked to the sorted ids of the documents that
 * contain it. Feature text lives in StringBuffers, and each StringLink pairs a text offset with a
 * link Id. A non-negative Id is an offset into the packed Buffers. A negative Id is the bitwise
 * complement of an index into linkArrayLists, whose entries are editable lists. AddFeature and
 * RemoveDocumentId work on the editable lists. PackIndex moves every list into fresh Buffers, and
 * only after that will ReadWrite write the index.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Enthält Features von Ocr-Rechnungsfiles, die für eine spätere Zuordnung
	/// geordnet abgelegt werden können.
	/// </summary>
	[Serializable]
	public class Features : IEnumerable<Feature>, IList<Feature>, IFeatures
	{
		/// <summary>
		/// Only the size of Buffers depends on this value; StringBuffers always starts at
		/// startCapacity.
		/// </summary>
		private int capacity = startCapacity;
		private const int startCapacity = 1048576;
		private IStringLinkList featureStrings;
		private StringBuffers stringBuffers = new StringBuffers(startCapacity);
		private Buffers buffers;
		private List<List<int>> linkArrayLists;

		/// <summary>
		/// Erzeugt eine neue Features-Liste mit anpassbarer Maximalkapazität.
		/// </summary>
		/// <param name="maxCapacity">Die Maximalanzahl von Features, die gehalten werden soll.</param>
		public Features(int maxCapacity)
		{
			// The value is only ever raised. For example, maxCapacity 2,000,000 gives a capacity
			// of 2,000,002, while any value up to 1,048,574 keeps the default.
			if (maxCapacity + 2 > capacity)
				capacity = maxCapacity + 2;
			Clear();
		}

		public Features()
		{
			Clear();
		}

		public int AllocSize
		{
			get
			{
				// Gives a rough byte estimate: 32 bytes of base cost, each buffer's length plus
				// 12, 8 bytes per StringLink, and 4 bytes per list entry plus 4 per list.
				int allocSize = 32;
				foreach (Buffer buf in buffers.BufferArray)
					allocSize += buf.Length + 12;

				foreach (StringBuffer sBuf in stringBuffers.BufferArray)
					allocSize += sBuf.Length + 12;

				allocSize += featureStrings.Count * 8;

				foreach (List<int> li in linkArrayLists)
					allocSize += li.Count * 4 + 4;

				return allocSize;
			}
		}

		public StringBuffers StringBuffers
		{
			get { return stringBuffers; }
			set { stringBuffers = value; }
		}

		public IEnumerator GetEnumerator()
		{
			return new FeaturesEnumerator(this);
		}

		IEnumerator<Feature> IEnumerable<Feature>.GetEnumerator()
		{
			return new FeaturesEnumerator(this);
		}

		#region IList<Feature> Members

		public bool IsReadOnly
		{
			get { return false; }
		}

		public Feature this[int index]
		{
			get
			{
				// Each call builds a new Feature from the stored text and copies its document
				// links. Changing the returned object leaves the index as it is.
				Feature feature = new Feature(stringBuffers.GetString(featureStrings[index].Key));
				int link = featureStrings[index].Id;
				feature.Documents = GetDocumentLinks(link);
				return feature;
			}
			set { throw new NotImplementedException("Features.this setter"); }
		}

		public void RemoveAt(int index)
		{
			featureStrings.RemoveAt(index);
		}

		public void Insert(int index, Feature feature)
		{
			// Every inserted feature gets its own empty editable list. The first list, at index 0,
			// is encoded as ~0 = -1, which keeps editable links apart from packed offsets, which
			// are 0 or greater.
			linkArrayLists.Add(new List<int>());

			int link = ~(linkArrayLists.Count - 1);
			int keyOffset = stringBuffers.AppendString(feature.Value);

			StringLink strLink = new StringLink(keyOffset, link);
			featureStrings.Insert(index, strLink);
		}

		public bool Remove(Feature value)
		{
			throw new NotImplementedException("Features.Remove");
		}

		public bool Contains(Feature value)
		{
			throw new NotImplementedException("Features.Contains");
		}

		public void Clear()
		{
			// The comparer is handed this instance. Reading from a stream later replaces the
			// StringLinkListArray with a StringLinkArray.
			featureStrings = new StringLinkListArray(new StringLinkComparer(this));
			stringBuffers = new StringBuffers(startCapacity);

			buffers = new Buffers(capacity);
			linkArrayLists = new List<List<int>>();
		}

		public int IndexOf(Feature value)
		{
			throw new NotImplementedException("Features.IndexOf");
		}

		/// <summary>
		///	Feature in die Features-Liste aufnehmen.
		/// </summary>
		/// <param name="feature"></param>
		public void Add(Feature feature)
		{
			linkArrayLists.Add(new List<int>());

			int link = ~(linkArrayLists.Count - 1);
			int keyOffset = stringBuffers.AppendString(feature.Value);

			StringLink strLink = new StringLink(keyOffset, link);
			featureStrings.Add(strLink);
		}

		/// <summary>
		/// This stores the document links straight into the packed Buffers, so the link is a
		/// non-negative offset and no editable list is created.
		/// </summary>
		internal void AddPacked(Feature feature)
		{
			int link = buffers.AppendDocumentLinks(feature.Documents);
			int keyOffset = stringBuffers.AppendString(feature.Value);

			StringLink strLink = new StringLink(keyOffset, link);
			featureStrings.Add(strLink);
		}

		public int Count
		{
			get { return featureStrings.Count; }
		}

		public void CopyTo(Feature[] array, int index)
		{
			throw new NotImplementedException("Features.CopyTo");
		}

		#endregion

		public int BinarySearch(Feature feat)
		{
			// The lookup goes by the string value alone. The result is either the found index or
			// the complement of the insertion point, which AddFeature relies on.
			StringLink search = new StringLink(-1, 0);
			return featureStrings.BinarySearch(feat.Value, search);
		}

		public void TestRemove()
		{
			// Each pass nulls one storage field and logs how much the heap shrank between two
			// forced collections. Afterwards the instance holds no storage.
			string s = "";
			for (int i = 1; i < 5; i++)
			{
				long oldTotal = System.GC.GetTotalMemory(true);
				switch (i)
				{
					case 1:
						linkArrayLists = null;
						break;
					case 2:
						stringBuffers = null;
						break;
					case 3:
						buffers = null;
						break;
					case 4:
						featureStrings = null;
						break;
				}
				s += string.Format(CultureInfo.InvariantCulture, "reduce {0} by {1} bytes\n", i, oldTotal - System.GC.GetTotalMemory(true));
			}
			Console.WriteLine(s);
		}

		/// <summary>
		/// Feature einfügen bzw., falls das Feature bereits vorhanden ist,
		/// Feature mit neuer documentId verknüpfen.
		/// </summary>
		/// <param name="featureString"></param>
		/// <param name="documentId"></param>
		public void AddFeature(string featureString, int documentId)
		{

			// A hit reuses the existing entry. A miss inserts at ~index so the list stays sorted;
			// for example, a search result of -4 inserts at position 3.
			Feature feature = new Feature(featureString);
			int featureIndex = BinarySearch(feature);

			if (featureIndex >= 0)
				feature = this[featureIndex];
			else
			{
				//  Feature einfuegen
				featureIndex = ~featureIndex;

				Insert(featureIndex, feature);
			}
			InsertDocumentId(featureIndex, documentId);
		}

		public void RemoveDocumentId(int documentId)
		{
			// Removes documentId from every feature and shifts every higher id down by one, so the
			// ids stay contiguous with the document positions.
			for (int i = 0; i < featureStrings.Count; i++)
			{
				int count = 0;
				int link = featureStrings[i].Id;

				if (link >= 0)
					count = buffers.RemoveDocumentLink(link, documentId);
				else
				{
					link = ~link;
					List<int> list = linkArrayLists[link] as List<int>;

					int index = list.BinarySearch(documentId);

					if (index >= 0)
					{
						list.RemoveAt(index);
						// When the id is found, this loop runs to the end of the list, which
						// leaves the following loop with nothing to do. When the id is absent,
						// only the second loop shifts the ids above the insertion point.
						for (; index < list.Count; index++)
							list[index] = list[index] - 1;
					}
					else
						index = ~index;

					for (; index < list.Count; index++)
						list[index] = list[index] - 1;

					count = list.Count;
				}

				// A feature with no documents left is removed. Decrementing i makes the loop visit
				// the entry that moved into this slot.
				if (count == 0)
				{
					RemoveAt(i);
					i -= 1;
				}
			}

		}

		public IFeatures CompressFeatures()
		{
			return null;
		}

		/// <summary>
		/// In einem schon analysierten Features-Index gibt es mehrere Knoten, die dann angefasst werden,
		/// wenn sie später zusätzliche DocumentLinks erhalten. Da das aber nicht immer der Fall ist,
		/// können diese Knoten sowie das LinkArrayList nun aber durch entsprechende entsprechende
		/// Buffers komprimiert werden.
		/// </summary>
		public void PackIndex()
		{
			// newLinks is filled at the position each feature holds after earlier removals, so its
			// first Count entries line up with featureStrings once the loop ends.
			Buffers newBuffers = new Buffers(capacity);
			int[] newLinks = new int[Count];

			for (int i = 0; i < featureStrings.Count; i++)
			{
				int link = featureStrings[i].Id;
				int[] docs = GetDocumentLinks(link);

				if (docs.Length == 0)
				{
					RemoveAt(i);
					i -= 1;
				}
				else
					newLinks[i] = newBuffers.AppendDocumentLinks(docs);
			}

			newBuffers.ReduceCapacity();
			buffers = newBuffers;

			// The second pass is needed because the positions are only final after all empty
			// features have been removed.
			for (int i = 0; i < featureStrings.Count; i++)
				featureStrings[i] = new StringLink(featureStrings[i].Key, newLinks[i]);

			// With every list packed, writing by ReadWrite is now allowed.
			linkArrayLists = new List<List<int>>();

			System.GC.Collect();
		}

		public void ReadWrite(Stream stream, bool write)
		{
			if (write)
			{
				// Editable lists have no stream format, so PackIndex has to run first. On read,
				// the editable lists start empty because every stored link is packed.
				if (linkArrayLists.Count > 0)
					throw new InvalidOperationException("Cannot write unpacked Features");
			}
			else
				linkArrayLists = new List<List<int>>();

			// Reading and writing must follow the same order: buffers, string buffers, the count,
			// then each StringLink.
			buffers.ReadWrite(stream, write);
			stringBuffers.ReadWrite(stream, write);

			int count = featureStrings.Count;
			Persistence.ReadWrite(stream, write, ref count);

			if (write == false)
			{
				featureStrings.Clear();
				// On read, the count from the stream sizes a new array, and the links are appended
				// in stored order, which is already sorted.
				featureStrings = new StringLinkArray(new StringLinkComparer(this), count);
				for (int i = 0; i < count; i++)
				{
					StringLink link = new StringLink();
					link.ReadWrite(stream, write);
					featureStrings.Add(link);
				}
			}
			else
			{
				for (int i = 0; i < count; i++)
					featureStrings[i].ReadWrite(stream, write);
			}
		}

		public void Dump(string path)
		{
			// Writes every feature string in sorted order, one per line. An existing file is left
			// as it is.
			if (File.Exists(path) == false)
			{
				using (StreamWriter writer = new StreamWriter(path))
				{
					for (int i = 0; i < featureStrings.Count; i++)
					{
						string value = stringBuffers.GetString(featureStrings[i].Key);
						writer.WriteLine(value);
					}
				}
			}
		}

		/// <summary>
		/// Each Current builds a new Feature through the indexer, so enumerating the whole list
		/// copies every feature's document links.
		/// </summary>
		internal class FeaturesEnumerator : IEnumerator<Feature>
		{
			private int nIndex;
			private Features features;
			internal FeaturesEnumerator(Features feats)
			{
				features = feats;
				nIndex = -1;
			}
			public void Reset() { nIndex = -1; }
			public bool MoveNext()
			{
				nIndex++;
				return nIndex < features.Count;
			}
			public Feature Current { get { return features[nIndex]; } }
			object IEnumerator.Current { get { return Current; } }
			public void Dispose() { }
		}

		private int[] GetDocumentLinks(int offset)
		{
			// Decodes the sign of the link: 0 or greater reads packed Buffers, and a negative
			// value reads a copy of the editable list at ~offset.
			if (offset >= 0)
				return buffers.GetDocumentLinks(offset);
			offset = ~offset;
			return linkArrayLists[offset].ToArray();
		}

		/// <summary>
		/// Einem schon bemerkten Feature (an der Feature-Index-Stelle featureIndex) wird eine 
		/// document-id zugeteilt.
		/// </summary>
		/// <param name="featureIndex"></param>
		/// <param name="documentId"></param>
		private void InsertDocumentId(int featureIndex, int documentId)
		{
			int link = featureStrings[featureIndex].Id;

			List<int> docLinks;

			// A packed feature is first copied into a new editable list and re-linked to it,
			// because packed Buffers are not changed in place.
			if (link >= 0)
			{
				docLinks = new List<int>(buffers.GetDocumentLinks(link));

				linkArrayLists.Add(docLinks);
				link = linkArrayLists.Count - 1;
				link = ~link;
				StringLink strlink = featureStrings[featureIndex];
				strlink.Id = link;
				featureStrings[featureIndex] = strlink;
			}

			link = ~link;
			docLinks = linkArrayLists[link] as List<int>;

			// Keeps the list sorted and free of duplicates, so adding the same document twice
			// changes nothing.
			int index = docLinks.BinarySearch(documentId);

			if (index < 0)
			{
				index = ~index;
				docLinks.Insert(index, documentId);
			}

		}
	}
}
