using System;
using System.Runtime.InteropServices;


namespace DrabeTix.Art.Repository {
	/// <summary>
	/// Container-Class for Images
	/// </summary>
	[ComVisibleAttribute(true)]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[GuidAttribute("EF92461D-3DAE-47e9-AACC-8B743A9E1AD4")]
	public class ImageV3 : ICloneable {
		/// <summary>
		/// Unlike the other containers, name and type have no null guard, in the setters or the
		/// constructor.
		/// </summary>
		internal int documentId;
		internal short imageIndex;
		internal Guid guid;
		internal string name;
		internal string type;
		internal byte[] data = new byte[0];


		/// <summary>
		/// ctor
		/// </summary>
		public ImageV3() {
			// A default image has index -1 and Guid.Empty, meaning neither has been assigned.
			imageIndex = -1;
			guid = Guid.Empty;
			name = String.Empty;
			type = String.Empty;
		}


		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="documentId">Document-Id</param>
		/// <param name="imageIndex">Bildindex</param>
		/// <param name="guid">Guid</param>
		/// <param name="name">Name</param>
		/// <param name="type">Typ</param>
		/// <param name="data">Daten</param>
		public ImageV3(int documentId, short imageIndex, Guid guid, string name, string type, byte[] data) {
			this.documentId = documentId;
			this.imageIndex = imageIndex;
			this.guid = guid;
			this.name = name;
			this.type = type;
			// The array reference is kept as is and is not checked for null.
			this.data = data;
		}


		#region ICloneable Members
		/// <summary>
		/// deep copy
		/// </summary>
		/// <returns>deep copy</returns>
		public object Clone() {
			// Data is copied byte for byte. Guid is a value type and the strings are immutable.
			return new ImageV3() { documentId = documentId, imageIndex = imageIndex, guid = guid, name = name, type = type, data = (byte[])data.Clone() };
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
		public short ImageIndex {
			get {
				return imageIndex;
			}
			set {
				imageIndex = value;
			}
		}


		/// <summary>
		/// Guid
		/// </summary>
		public Guid Guid {
			get {
				return guid;
			}
			set {
				guid = value;
			}
		}


		/// <summary>
		/// Name
		/// </summary>
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}


		/// <summary>
		/// Bildtyp
		/// </summary>
		public string ImageType {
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
				// Assigning null here makes a later Clone throw.
				data = value;
			}
		}
	}
}
