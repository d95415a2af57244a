/*
 * Stores feature texts in a shared string buffer, kept ordered by text, each paired with a set of
 * 16-bit document ids. A StringLink's Id says where those ids live: zero or more is an offset into
 * the packed buffers, while a negative value is the complement of an index into linkArrayLists,
 * the editable lists. New features and any feature whose documents change use an editable list;
 * PackIndex copies all lists into a fresh packed buffer, drops features without documents and
 * discards the editable lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;


namespace DrabeTix.Act.Core
{
	[Serializable]
	internal class Features : IList<Feature>
	{
		internal StringBuffers stringBuffers = new StringBuffers(1048576);
        private ListArray<StringLink> featureStrings;
		private Buffers buffers;

        private List<List<UInt16>> linkArrayLists;
		[NonSerialized]
		internal string searchValue;

        internal Features()
		{
			Clear();
		}

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return new FeaturesEnumerator(this);
		}

        IEnumerator<Feature> IEnumerable<Feature>.GetEnumerator()
        {
            return new FeaturesEnumerator(this);
        }

		#endregion

		#region IList<Feature> Members

		public bool IsReadOnly
		{
			get { return false; }
		}

		public Feature this[int index]
		{
			get
			{
				// Builds a new Feature on each access, with its document ids copied into an array.
				Feature feature = new Feature(stringBuffers.GetString(featureStrings[index].Key));
				int id = featureStrings[index].Id;
				feature.Documents = GetDocumentLinks(id);
				return feature;
			}
			set
			{
				throw new NotImplementedException("Features.this setter");
			}
		}

		public void RemoveAt(int index)
		{
			// Only the link goes; the text stays in stringBuffers and any editable list stays in
			// linkArrayLists, so the ids of other features remain valid.
			featureStrings.RemoveAt(index);
		}


		public void Insert(int index, Feature feature)
		{
            linkArrayLists.Add(new List<UInt16>());
            // The first feature gets ~0, which is -1; negative ids mark editable lists.
            int id = ~(linkArrayLists.Count - 1);

			int key = stringBuffers.AppendString(feature.Value);
			StringLink fStr = new StringLink(key, id);


			// BinarySearch relies on the comparer order, so the index given here must keep the
			// texts sorted.
			featureStrings.Insert(index, fStr);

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
			featureStrings = new ListArray<StringLink>(new StringLinkComparer(this));
			buffers = new Buffers(1048576);
            linkArrayLists = new List<List<UInt16>>();

		}

		public int IndexOf(Feature value)
		{
			throw new NotImplementedException("Features.IndexOf");
		}

		public void Add(Feature feature)
		{
			int key;
            linkArrayLists.Add(new List<UInt16>());
            int id = ~(linkArrayLists.Count - 1);

			key = stringBuffers.AppendString(feature.Value);
			StringLink fStr = new StringLink(key, id);

			featureStrings.Add(fStr);
		}

		#endregion

		#region ICollection<Feature> Members

		public int Count
		{
			get { return featureStrings.Count; }
		}

		public void CopyTo(Feature[] array, int index)
		{
			throw new NotImplementedException("Features.CopyTo");
		}

		#endregion

		internal int BinarySearch(Feature feat)
		{
			// The sentinel key -1 makes the comparer read searchValue, so this field is shared
			// state and one search must finish before the next one sets it.
			searchValue = feat.Value;
			StringLink fStr = new StringLink(-1, 0);
			int pos = featureStrings.BinarySearch(fStr);
			return pos;
		}


		internal void InsertDocumentId(int featureIndex, UInt16 documentId)
		{
			int id = featureStrings[featureIndex].Id;
            List<UInt16> list;
			// A packed list is first copied into a new editable list, and the link, being a
			// struct, is written back with its new negative id.
			if (id >= 0)
			{
                list = new List<UInt16>(buffers.GetDocumentLinks(id));
				linkArrayLists.Add(list);

				id = (linkArrayLists.Count - 1);
				id = ~id;
				StringLink tmpFeature = featureStrings[featureIndex];
				tmpFeature.Id = id;
				featureStrings[featureIndex] = tmpFeature;

			}
			id = ~id;
			list = linkArrayLists[id];


			int pos = list.BinarySearch(documentId);
			if (pos < 0)
			{
				pos = ~pos;
				list.Insert(pos, documentId);
			}
		}


		internal void RemoveDocumentId( UInt16 documentId)
		{

			for (int i = 0; i < featureStrings.Count; i++)
			{
				int newLength = 0;
				int id = featureStrings[i].Id;
				if (id >= 0)
				{
					newLength = buffers.RemoveDocumentLink(id, documentId);

				}
				else
				{
					id = ~id;
					List<UInt16> list = linkArrayLists[id];
					int pos = list.BinarySearch(documentId);
					if (pos >= 0)
					{
						list.RemoveAt(pos);
					}
					else pos = ~pos;

					// Every id above the removed one drops by one, so document ids stay
					// contiguous; removing 3 from 1, 3, 5, 7 leaves 1, 4, 6.
					while (pos < list.Count)
					{
						list[pos] = (UInt16)(list[pos] - 1);
						pos++;
					}

					newLength = list.Count;
				}
				if (newLength == 0)
				{
					// The index steps back so the feature that moved into this slot is still
					// checked.
					RemoveAt(i);
					i--;
				}

			}

		}


		internal void PackIndex()
		{
			Buffers newLinkBuffers = new Buffers(1048576);
            int[] newLinkOffsets = new int[Count];
			for (int i = 0; i < featureStrings.Count; i++)
			{
				int id = featureStrings[i].Id;
                UInt16[] oldLinks = GetDocumentLinks(id);
				if (oldLinks.Length == 0)
				{
					RemoveAt(i);
					i--;
				}
				else
				{
					// Offsets are stored at the index left after earlier removals, matching the
					// positions rewritten below.
					newLinkOffsets[i] = newLinkBuffers.AppendDocumentLinks(oldLinks);
				}
			}
			newLinkBuffers.ReduceCapacity();
			buffers = newLinkBuffers;

			for (int i = 0; i < featureStrings.Count; i++)
			{
				featureStrings[i] = new StringLink(featureStrings[i].Key, newLinkOffsets[i]);
			}
			// The packed buffer now holds every list, so the editable lists are dropped.
			linkArrayLists = new List<List<UInt16>>();

			GC.Collect();
		}

		internal void DumpFeatures(string fileName)
		{

			featureStrings.Dump(fileName);
		}


        private UInt16[] GetDocumentLinks(int offset)
		{
			if (offset >= 0)
			{
				return buffers.GetDocumentLinks(offset);
			}
			else
			{
				offset = ~offset;
				return (linkArrayLists[(int)offset]).ToArray();
			}
		}

        internal class FeaturesEnumerator : IEnumerator<Feature>
        {
            private int nIndex;
            private Features features;

            #region IEnumerator Members

            public FeaturesEnumerator(Features feats)
            {
                features = feats;
                nIndex = -1;
            }

            public void Reset()
            {
                nIndex = -1;
            }

            public bool MoveNext()
            {
                nIndex++;
                return (nIndex < features.Count);

            }

            public Feature Current
            {
                get
                {
                    // Each access builds a fresh Feature through the indexer, reading the live
                    // list by position.
                    return features[nIndex];
                }
            }


            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return this.Current; }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                /* nothing to do */
            }

            #endregion
        }
    }
}
