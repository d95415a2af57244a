/*
 * Holds one named field of a document: the owning document id, a raw value and raw position kept
 * as text, a description and a pinned flag. DocumentV3 keeps a list of these and clones each one
 * when it is cloned. Clone copies every member into a new instance, and since the members are
 * ints, a bool and immutable strings, the copy and the source share nothing that can be changed.
 */
using System;
using System.Runtime.InteropServices;


namespace DrabeTix.Art.Repository {
	/// <summary>
	/// Container-Class for Fields
	/// </summary>
	[ComVisibleAttribute(true)]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[GuidAttribute("1D6F2D2A-F481-4414-A55B-EE6490051997")]
	public class FieldV3_2 : ICloneable {
		internal int documentId;
		internal bool pinned;
		internal string name = String.Empty;
		internal string rawValue = String.Empty;
		internal string rawPosition = String.Empty;
		internal string description = String.Empty;


		/// <summary>
		/// ctor
		/// </summary>
		public FieldV3_2() {
		}


		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="documentId">Dokument-Id</param>
		/// <param name="name">Name</param>
		/// <param name="rawValue">RAW-Wert</param>
		/// <param name="rawPosition">RAW-Posisition</param>
		/// <param name="description">Beschreibung</param>
		/// <param name="pinned">Pinned</param>
		public FieldV3_2(int documentId, string name, string rawValue, string rawPosition, string description, bool pinned) {
			// Arguments are stored as given, so null strings stay null here, whereas the RawValue,
			// RawPosition and Description setters would turn null into empty.
			this.documentId = documentId;
			this.name = name;
			this.rawValue = rawValue;
			this.rawPosition = rawPosition;
			this.description = description;
			this.pinned = pinned;
		}

		/// <summary>
		/// Duplikat
		/// </summary>
		/// <returns>Duplikat</returns>
		public object Clone() {
			return new FieldV3_2() { documentId = documentId, name = name, rawValue = rawValue, rawPosition = rawPosition, description = description, pinned = pinned };
		}


		/// <summary>
		/// Dokument-Id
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
		/// Name
		/// </summary>
		public string Name {
			get {
				return name;
			}
			set {
				// Unlike the other string setters, this stores null as given, so Name can return
				// null after it is set.
				name = value;
			}
		}


		/// <summary>
		/// RAW-Wert
		/// </summary>
		public string RawValue {
			get {
				return rawValue;
			}
			set {
				// The raw value and position are kept as unparsed text, and no format is checked.
				rawValue = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// RAW-Position
		/// </summary>
		public string RawPosition {
			get {
				return rawPosition;
			}
			set {
				rawPosition = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Beschreibung
		/// </summary>
		public string Description {
			get {
				return description;
			}
			set {
				description = (null != value) ? value : string.Empty;
			}
		}


		/// <summary>
		/// Pinned
		/// </summary>
		public bool Pinned {
			get {
				return pinned;
			}
			set {
				pinned = value;
			}
		}
	}
}
