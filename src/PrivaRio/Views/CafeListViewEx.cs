/*
 * A user control that wraps a CafeListView and forwards its view and container members to it.
 * InitializeComponent creates the inner view, and Init then hands it the controller, parent,
 * descriptor and sort setting. The Title and Displayed setters raise this control's own events
 * after forwarding. GetOptions, ActiveView and SetStatusInfo return fixed values without touching
 * the inner view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.Views
{
	#region CafeListViewEx

	/// <summary>
	/// Summary description for CafeListViewEx.
	/// </summary>
	public class CafeListViewEx : System.Windows.Forms.UserControl, IViewContainer
	{
		#region data members
		/// <summary>
		/// The inner view that nearly every member forwards to. InitializeComponent creates it, so
		/// it exists from construction on.
		/// </summary>
		protected CafeListView cafeListView;
		protected System.ComponentModel.IContainer components;
		#endregion

		public event EventHandler DisplayChanged;
		public event EventHandler TitleChanged;


		#region constructors

		#region code to support designer
		/// <summary>
		/// This constructor never calls Init, so the inner view has no controller, parent or
		/// descriptor until Init is called.
		/// </summary>
		public CafeListViewEx()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		public CafeListViewEx( IController controller, IView parent, ViewDescriptor descriptor )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Init must come after InitializeComponent, because it uses the cafeListView field
			// created there.
			Init(controller, parent, descriptor);
		}
		
		public virtual void Init( IController controller, IView parent, ViewDescriptor descriptor )
		{
			// IsSortable is virtual, and this runs from the base constructor. A subclass override
			// is therefore evaluated before the subclass constructor body has run.
			cafeListView.Init(controller, parent, descriptor, IsSortable);
		}
	
	
	
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		protected virtual void InitializeComponent()
		{
			this.cafeListView = new CafeListView();
			this.components = new System.ComponentModel.Container();
			this.ClientSize = new System.Drawing.Size(448, 318);
			this.Name = "CafeListViewEx";
			this.Text = "CafeListViewEx";
			this.ResumeLayout(false);
		} // InitializeComponent()
		#endregion // Component Designer generated code
	
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the disposing path releases the components container. A finalizer call, where
			// disposing is false, goes straight to the base class.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion // code to support designer

		#endregion // constructors


		#region IView Implementation
		// IView Implementation

		public virtual bool IsSortable { get { return true; } }
		public CafeListView CafeListView { get { return cafeListView; } }

		public string		Title
		{
			get { return cafeListView.Title; }
			// The event's sender is this wrapper, not the inner view. It is raised on every set,
			// even when the value is unchanged.
			set {cafeListView.Title = value;
				if (TitleChanged != null)
					TitleChanged(this, new EventArgs());}
		}
		
		public ViewDescriptor Descriptor { get { return cafeListView.Descriptor; } }

		public IController Controller
		{
			get {return cafeListView.Controller;}
			set {cafeListView.Controller = value;}
		}
		
		public IView				ParentView
		{
			get {return cafeListView.ParentView;}
			set {cafeListView.ParentView = value;}
		}
		
		public bool	Displayed
		{
			get {return cafeListView.Displayed;}
			// As with Title, DisplayChanged is raised after forwarding on every set, whether or
			// not the value changed.
			set	{cafeListView.Displayed = value;
				if (DisplayChanged != null)
					DisplayChanged(this, new EventArgs());}
		}
			
		
		public virtual bool Available
		{
			get {return cafeListView.Available;}
		}
		
		public virtual bool Active 
		{
			get {return cafeListView.Active;}
			set {cafeListView.Active = value;}
		}
		

		public virtual bool Valid
		{
			get {return cafeListView.Valid;}
			set {cafeListView.Valid = value;}
		}


		public virtual bool ReadOnly
		{
			get {return cafeListView.ReadOnly;}
			set {cafeListView.ReadOnly = value;}
		}
		
		public bool SupportsMultipleControllers
		{
			get {return cafeListView.SupportsMultipleControllers;}
		}

		public virtual ActionCollection GetActions(ActionType actionType, ActionContext actionContext, object arg)
		{
			return cafeListView.GetActions(actionType, actionContext, arg);
		}

		public virtual AlraVia.Cafe.Options.OptionCollection GetOptions()
		{
			// Callers get null, not an empty collection, and must check for it.
			return null;
		}

		public virtual void CleanUp()
		{
			cafeListView.CleanUp();
		}
		#endregion // IView Implementation
		
		#region IView Container Implementation

		public ViewCollection Children
		{
			get {return cafeListView.Children;}
		}
	
		public IView Insert( IController controller, InsertOrder insertOrder, int index )
		{
			return cafeListView.Insert(controller, insertOrder, index);
		}

		public IView Remove( IController controller )
		{
			return cafeListView.Remove(controller);
		}
		#endregion // IView Container Implementation

		public virtual void UpdateView(ViewUpdateMode updateMode)
		{
			cafeListView.UpdateView(updateMode);
		}
	
		public virtual IView ActiveView
		{
			// Always null, and the setter discards its value, so no child is ever reported as
			// active.
			get {return null;}
			set {}
		}

		public void  SaveLayout()
		{
			cafeListView.SaveLayout();
		}
		
		public virtual bool SetStatusInfo(String infoText, int panel, IView view, MessageBoxIcon msgBoxIcon)
		{
			// Returns false without showing the text, whatever the arguments.
			return false;
		}
	}
	#endregion CafeListViewEx
}
