using System;
using System.Runtime.InteropServices;


namespace DrabeTix.Art.Repository {
	/// <summary>
	/// Container-Class for Categories
	/// </summary>
	[ComVisibleAttribute(true)]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[GuidAttribute("222F318B-4C6E-407a-B049-7DB97FCD04CE")]
	public class CategoryV3 : ICloneable {
		/// <summary>
		/// The fields are internal so that code in the same assembly can bypass the setters that
		/// replace null with an empty string.
		/// </summary>
		internal int categoryId;
		internal int mandantId;
		internal string name = String.Empty;
		internal string description = String.Empty;


		/// <summary>
		/// ctor
		/// </summary>
		public CategoryV3() {
		}


		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="categoryId">Category-Id</param>
		/// <param name="name">Name</param>
		/// <param name="description">Beschreibung</param>
		/// <param name="mandantId">Mandant-Id</param>
		public CategoryV3(int categoryId, string name, string description, int mandantId) {
			this.categoryId = categoryId;
			// The constructor stores null as given. Only the setters below turn null into an empty
			// string.
			this.name = name;
			this.description = description;
			this.mandantId = mandantId;
		}


		/// <summary>
		/// Duplikat
		/// </summary>
		/// <returns>Duplikat</returns>
		public object Clone() {
			// A copy of ids and strings. Nothing is shared that could be mutated afterwards.
			return new CategoryV3() { categoryId = categoryId, name = name, description = description, mandantId = mandantId };
		}


		/// <summary>
		/// Category-Id
		/// </summary>
		public int CategoryId {
			get {
				return categoryId;
			}
			set {
				categoryId = value;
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
				name = (null != value) ? value : string.Empty;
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
		/// Mandant
		/// </summary>
		public int MandantId {
			get {
				return mandantId;
			}
			set {
				mandantId = value;
			}
		}
	}
}
