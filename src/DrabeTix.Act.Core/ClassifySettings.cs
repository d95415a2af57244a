/*
 * Carries the options for a classification run: whether to work by document, a filter string, a
 * reference class name and a diagnose switch. The constructors fill successively longer prefixes
 * of these four and leave the rest at their defaults.
 */
namespace DrabeTix.Act.Core {
	/// <summary>
	/// Summary description for ClassifySettings.
	/// </summary>
	public class ClassifySettings {
		
		/// <summary>
		/// Both flags default to false and both strings to empty rather than null, so readers need
		/// no null check unless a caller sets null.
		/// </summary>
		private bool byDocument = false;
		private bool diagnoseEnabled = false;
		private string filter = "";
		private string referenceClass = "";

		public ClassifySettings() {
			// default constructor
		}
		
		public ClassifySettings( bool byDocument ) {
			this.byDocument = byDocument;
		}
		
		public ClassifySettings( bool byDocument, string filter ) {
			this.byDocument = byDocument;
			this.filter = filter;
		}
		
		public ClassifySettings( bool byDocument, string filter, string referenceClass ) {
			this.byDocument = byDocument;
			this.filter = filter;
			this.referenceClass = referenceClass;
		}
		
		public ClassifySettings( bool byDocument, string filter, string referenceClass, bool diagnoseEnabled ) {
			this.byDocument = byDocument;
			this.filter = filter;
			this.referenceClass = referenceClass;
			this.diagnoseEnabled = diagnoseEnabled;
		}
		
		public bool ByDocument {
			get { 
				return this.byDocument; 
			}
			set {
				this.byDocument = value;
			}
		}

		public string Filter {
			get { 
				return this.filter; 
			}
			set {
				this.filter = value;
			}
		}

		public string ReferenceClass {
			get { 
				return this.referenceClass; 
			}
			set {
				this.referenceClass = value;
			}
		}

		public bool DiagnoseEnabled {
			get {
				return diagnoseEnabled;
			}
			set {
				diagnoseEnabled = value;
			}
		}
	}
}
