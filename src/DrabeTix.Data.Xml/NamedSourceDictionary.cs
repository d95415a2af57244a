/*
 * A keyed view over the NamedSource entries kept in a "namedSources" container of a DataNode, with
 * no separate index of its own. Lookups and updates scan every entry each time; setting an
 * existing key replaces its source in place, and a new key appends an entry. Merge copies entries
 * from another dictionary, cloning sources from the same pool or importing those from another one.
 */
using System;
using System.Collections;

namespace DrabeTix.Data.Xml {

	public class NamedSourceDictionary : ICollection {

		DataPool dataPool;
		DataNodeXmlContainerCollection innerXmlContainerCollection;

		internal NamedSourceDictionary(DataPool dataPool, DataNode containerDataNode) {
			this.dataPool = dataPool;
			this.innerXmlContainerCollection = new DataNodeXmlContainerCollection(dataPool, containerDataNode, "namedSources");
		}

		public Source this[string key]
		{
			get
			{
				NamedSource existingNamedSource = null;
				// The loop never breaks, so if keys repeat, the last match wins; an unknown key
				// returns null.
				foreach ( NamedSource namedSource in this.innerXmlContainerCollection )
				{
					if ( namedSource.Key == key )
						existingNamedSource = namedSource;
				}
				if ( existingNamedSource == null )
					return null;
				return existingNamedSource.Source;
			}
			set
			{
				NamedSource existingNamedSource = null;
				foreach ( NamedSource namedSource in this.innerXmlContainerCollection )
				{
					if ( namedSource.Key == key )
						existingNamedSource = namedSource;
				}

				// Updating in place keeps the entry's position, while a new key is appended at the
				// end of the container.
				if ( existingNamedSource != null )
				{
					existingNamedSource.Source = value;
				}
				else
				{
					this.innerXmlContainerCollection.Add(new NamedSource(this.dataPool, key, value));
				}
			}
		}

		/// <summary>
		/// Gets an enumerator over all NamedSource entries that are defined for this instance.
		/// </summary>
		/// <returns>Returns an enumerator of all NamedSource entities of this.</returns>
		public IEnumerator GetEnumerator()
		{
			return this.innerXmlContainerCollection.GetEnumerator();
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection) this.innerXmlContainerCollection).CopyTo(array, index);
		}

		public Int32 Count
		{
			get { return this.innerXmlContainerCollection.Count; }
		}

		bool ICollection.IsSynchronized
		{
			get { return ((ICollection) this.innerXmlContainerCollection).IsSynchronized; }
		}

		object ICollection.SyncRoot
		{
			get { return ((ICollection) this.innerXmlContainerCollection).SyncRoot; }
		}

		/// <summary>
		/// Entries that exist only in this dictionary are kept, so Merge adds and replaces but
		/// never removes.
		/// </summary>
		public void Merge(NamedSourceDictionary merge)
		{
			// Add or adapt all namedSources from merge
			foreach(NamedSource namedSource in merge)
			{
				Source mergeSource = namedSource.Source;
				Source mineSource = this[namedSource.Key];
				// Sources are compared by reference and equal ones are skipped; a same-pool source
				// is cloned so both dictionaries never share one node. A merged entry with no
				// source throws here.
				if ( mergeSource != mineSource ) {  this[namedSource.Key] = (mergeSource.OwnerDataPool == this.dataPool) ? (Source) mergeSource.Clone() : (Source) this.dataPool.ImportNode(mergeSource); }
			}
		}
	}
}
