/*
 * Feature ties a feature string to a sorted set of distinct ushort document ids, kept in one field
 * either as a List while it changes or as a compact array otherwise; ConvertToArray switches back
 * to the array. FeatureStart pairs a feature string with a start and a length. Both order by
 * culture-sensitive comparison of their value string.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Act.Core {
	[Serializable]
	class Feature : IComparable<Feature> {
		string Value_;
		object documents;

		internal Feature( string aValue ) {
			this.Value_ = aValue;
		}

		internal string Value {
			get {
				return Value_;
			}
		}

		internal ushort[] Documents {
			get {
				if(documents == null){
					return null;
				}
				if(this.documents is List<ushort>){
					return ((List<ushort>)this.documents).ToArray();
				}
				// For the array form the stored array itself is returned, not a copy, so writes to
				// it change the feature.
				return (ushort[])this.documents;
			}
			set {
				documents = value;
			}
		}

		internal bool InsertDocumentId( ushort documentId ) {
			
			List<ushort> docIdList;
			if(documents == null){
				documents = docIdList = new List<ushort>();
			} else if(documents is List<ushort>){
				docIdList = (List<ushort>)documents;
			} else {
				documents = docIdList = new List<ushort>((ushort[])documents);
			}
			
			// The list stays ascending: a negative result is complemented into the insertion
			// point, and an id already present is not added again, which returns false.
			int index = SearchFunctions<ushort>.BinarySearch(docIdList, documentId);

			if( index < 0 ) {
				index = ~index;
				docIdList.Insert( index, documentId );
				return true;
			} else {
				return false;
			}
		}

		internal bool RemoveDocumentId( ushort documentId ) {
			if(documents == null){
				return false;
			}
			
			bool wasRemoved = false;

			int index;

			if(documents is List<ushort>){
				index = ((List<ushort>)documents).BinarySearch( documentId );
			} else {
				index = Array.BinarySearch((ushort[])documents, documentId);
				if(index >= 0){
					documents = new List<ushort>((ushort[])documents);
				}
			}
			if( index >= 0 ) {
				((List<ushort>)documents).RemoveAt( index );
				ConvertToArray();
				wasRemoved = true;
			} else {
				index = ~index;
			}
			// update all references that refer to index and above + position
			ConvertToArray();
			// Every id from the found or insertion position upward is decremented, so ids above
			// the removed id shift down by one whether or not that id was present; e.g. [2, 5, 9]
			// minus 5 gives [2, 8], and minus 4 gives [2, 4, 8].
			ushort[] documentIds = (ushort[])documents;
			int n = documentIds.Length;
			for( int i=index; i<n; i++ ) {
				documentIds[i]--;
			}

			return wasRemoved;
		}

		internal void ConvertToArray () {

			if(documents is List<ushort>){

				ushort[] documentsArr = ((List<ushort>)documents).ToArray();

				documents = documentsArr;
			}
		}

		public int CompareTo(Feature other) {
				return Value_.CompareTo(other.Value_);
		}
	}
	class FeatureStart : IComparable<FeatureStart> {
		string aValue;
		int start = 0;
		int length = 0;

		internal FeatureStart( string feature ) {
			this.Value = feature;
		}
		internal FeatureStart( string feature, int start ) {
			this.Value = feature;
			this.Start = start;
		}

		internal string Value {
			get {
				return aValue;
			}
			set {
				aValue = value;
			}
		}
		
		internal int Start {
			get {
				return start;
			}
			set {
				start = value;
			}
		}
		
		internal int Length {
			get {
				return length;
			}
			set {
				length = value;
			}
		}

		public override string ToString() {
			return this.Value;
		}


		public int CompareTo(FeatureStart other) {
			return Value.CompareTo(other.Value);
		}
	}
}
