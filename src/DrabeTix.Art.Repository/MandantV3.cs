using System;
using System.Runtime.InteropServices;


namespace DrabeTix.Art.Repository {
	/// <summary>
	/// Container-Class for Mandants
	/// </summary>
	[ComVisibleAttribute(true)]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[GuidAttribute("A9B4FEF0-2D0F-4714-B9D4-D2DC821A202D")]
	public class MandantV3 : ICloneable {
		/// <summary>
		/// name defaults to empty. Only the constructor can store null.
		/// </summary>
		internal int mandantId;
		internal string name = String.Empty;


		/// <summary>
		/// ctor
		/// </summary>
		public MandantV3() {
		}


		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="mandantId">Mandant-Id</param>
		/// <param name="name">Name</param>
		public MandantV3(int mandantId, string name) {
			this.mandantId = mandantId;
			this.name = name;
		}


		/// <summary>
		/// Duplikat
		/// </summary>
		/// <returns>Duplikat</returns>
		public object Clone() {
			// Copies an int and an immutable string, so the result is independent of the original.
			return new MandantV3() { mandantId = mandantId, name = name };
		}


		/// <summary>
		/// Mandant-ID
		/// </summary>
		public int MandantId {
			get {
				return mandantId;
			}
			set {
				mandantId = value;
			}
		}


		/// <summary>
		/// Mandant
		/// </summary>
		public string Name {
			get {
				return name;
			}
			set {
				name = (null != value) ? value : string.Empty;
			}
		}
	}
}
