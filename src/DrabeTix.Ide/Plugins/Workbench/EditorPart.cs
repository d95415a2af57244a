/*
 * Defines the editor-side workbench types: a descriptor pairing an editor with a resource type,
 * event arguments for editor notifications, and a base editor control. EditorDescriptor holds that
 * pairing either as Type objects or as strings. EditorRegistry builds the string form and matches
 * on ResourceTypeString. EditorPart supplies do-nothing defaults that report success, leaving
 * subclasses to load, show and save content.
 */
using System;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Ide.Plugins.Workbench 
{
	public class EditorDescriptor : IEditorDescriptor {

		private Type editorType;
		private Type resourceType;

		private string s_editorType;
		private string s_resourceType;

		public EditorDescriptor() : base(){}
		/// <summary>
		/// Each constructor fills only one form; the other pair of fields stays null unless set
		/// through the properties.
		/// </summary>
		public EditorDescriptor(System.Type editorType, System.Type resourceType) : base() {
			this.editorType = editorType;
			this.resourceType = resourceType;
		}
		public EditorDescriptor(string editorType, string resourceType) : base() {
			this.s_editorType = editorType;
			this.s_resourceType = resourceType;
		}

		public Type EditorType {
			get {
				return editorType;
			}
			set {
				editorType = value;
			}
		}

		public Type ResourceType {
			get {
				return resourceType;
			}
			set {
				resourceType = value;
			}
		}

		public string EditorTypeString {
			get {
				return s_editorType;
			}
			set {
				s_editorType = value;
			}
		}

		public string ResourceTypeString {
			get {
				return s_resourceType;
			}
			set {
				s_resourceType = value;
			}
		}

	}

	public class EditorEventArgs : EventArgs {
		public string EditorName;
		public string EditorKey;

		public EditorEventArgs(string editorKey, string editorName) : base() {
			this.EditorKey = editorKey;
			this.EditorName = editorName;
		}
	}

	public class CancelableEditorEventArgs : EditorEventArgs {

	    private bool cancel;
		private bool closingApplication;

		public bool ClosingApplication
		{
			get
			{
				return closingApplication;
			}
		}

		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}

		/// <summary>
		/// Cancel starts false here and stays settable; ClosingApplication is fixed at
		/// construction.
		/// </summary>
		public CancelableEditorEventArgs(string editorKey, string editorName, bool closingApplication)
		    : base(editorKey, editorName)
		{
			this.closingApplication = closingApplication;
		
		}

	    public CancelableEditorEventArgs(string editorKey,
                                         string editorName,
	    						   bool cancel, bool closingApplication)
	        : base(editorKey, editorName)
	    {
			this.cancel = cancel;
			this.closingApplication = closingApplication;
	    }
	}

	public class EditorPart : UserControl, IEditorPart {

		/// <summary>
		/// Nothing in this class assigns it, so IsDirty returns false unless a subclass sets it.
		/// </summary>
		protected bool dirty;

		public EditorPart() {}

		public virtual void Init(IResource resource) {}

		public virtual void Show(Control control) {}

        /// <summary>
        /// Defaults report success without saving anything.
        /// </summary>
        public virtual bool Save()
        {
          return true;
        }

		public virtual bool SaveAs()
		{
		    return true;
		}

		public bool IsDirty() {
			return dirty;
		}

		public virtual void Close() {}
	}
}
