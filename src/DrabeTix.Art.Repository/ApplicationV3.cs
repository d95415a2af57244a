using System;
using System.Runtime.InteropServices;


namespace DrabeTix.Art.Repository {
	/// <summary>
	/// Container-Class for Applications
	/// </summary>
	[ComVisibleAttribute(true)]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[GuidAttribute("CAE16871-E272-4b80-A6CA-01B76B4E7EBE")]
	public class ApplicationV3 : ICloneable {
		/// <summary>
		/// These fields are internal so that code in the same assembly can fill them without going
		/// through the setters.
		/// </summary>
		internal int applicationId;
		internal int mandantId;
		internal string name = String.Empty;


		/// <summary>
		/// ctor
		/// </summary>
		public ApplicationV3() {
		}


		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="applicationId">Application-Id</param>
		/// <param name="name">Name</param>
		/// <param name="mandantId">Mandant-Id</param>
		public ApplicationV3(int applicationId, string name, int mandantId) {
			this.applicationId = applicationId;
			// Name may become null here, although the field default is empty. The Name setter does
			// not replace null either.
			this.name = name;
			this.mandantId = mandantId;
		}


		/// <summary>
		/// Duplikat
		/// </summary>
		/// <returns>Duplikat</returns>
		public object Clone() {
			// All members are values or immutable strings, so this member-wise copy is fully
			// independent of the original.
			return new ApplicationV3() { applicationId = applicationId, name = name, mandantId = mandantId };
		}


		/// <summary>
		/// Application-Id
		/// </summary>
		public int ApplicationId {
			get {
				return applicationId;
			}
			set {
				applicationId = value;
			}
		}


		/// <summary>
		/// Anwendung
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
