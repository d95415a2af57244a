using System;
using System.Runtime.InteropServices;


namespace DrabeTix.Art.Repository {
	/// <summary>
	/// Container-Class for Fulltext
	/// </summary>
	[ComVisibleAttribute(true)]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[GuidAttribute("358325ED-61EB-44c1-B170-758AF99C6AF4")]
	public class FulltextV3 : ICloneable {
		/// <summary>
		/// Starts with an empty array so that Clone works on a default instance.
		/// </summary>
		internal int documentId;
		internal short fulltextIndex;
		internal int type;
		internal byte[] data = new byte[0];


		/// <summary>
		/// ctor
		/// </summary>
		public FulltextV3() {
			// -1 marks an index that has not been assigned yet.
			fulltextIndex = -1;
		}


		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="documentId">Document-Id</param>
		/// <param name="fulltextIndex">Bildindex</param>
		/// <param name="type">Typ</param>
		/// <param name="data">Daten</param>
		public FulltextV3(int documentId, short fulltextIndex, int type, byte[] data) {
			this.documentId = documentId;
			this.fulltextIndex = fulltextIndex;
			this.type = type;
			// Stored without copying, and null is not rejected. Clone then throws on data.Clone().
			this.data = data;
		}


		#region ICloneable Members
		/// <summary>
		/// deep copy
		/// </summary>
		/// <returns>deep copy</returns>
		public object Clone() {
			// The data buffer is copied, so the copy and the original never share bytes.
			return new FulltextV3() { documentId = documentId, fulltextIndex = fulltextIndex, type = type, data = (byte[])data.Clone() };
		}
		#endregion


		/// <summary>
		/// Document-Id
		/// </summary>
		public int DocumentId {
			get {
				return documentId;
			}
			set {
				documentId = value;
			}
		}


		/// <summary>
		/// Bildindex
		/// </summary>
		public short FulltextIndex {
			get {
				return fulltextIndex;
			}
			set {
				fulltextIndex = value;
			}
		}


		/// <summary>
		/// Fulltext-Typ
		/// </summary>
		public int FulltextType {
			get {
				return type;
			}
			set {
				type = value;
			}
		}


		/// <summary>
		/// Daten
		/// </summary>
		public byte[] Data {
			get {
				return data;
			}
			set {
				// Assigned without copying or null check; a null breaks Clone.
				data = value;
			}
		}
	}
}
