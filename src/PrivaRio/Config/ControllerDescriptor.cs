/*
 * Describes a controller as a serializable item: its type and assembly names, its view, action and
 * display kinds, its child controllers and the views it owns. Both constructors create empty child
 * and view collections and set Id and RefId to empty strings. GetViewDescriptors filters the owned
 * views by area into a new collection.
 */
using System;
using System.Xml.Serialization;

namespace AlraVia.Cafe.Config
{
	/// <summary>
	/// This class holds information about defined controllers in the client
	/// </summary>
	/// <remarks>An additional class derived from this one can be used to hold information about a controller instance.</remarks>
	public class ControllerDescriptor : ItemDescriptor
	{
		protected string id;
		protected string className;
		protected string assemblyName;
		protected ControllerViewType viewType;
		protected ControllerActionType actionType;
		protected ControllerDisplayType displayType;
		protected string displayName;
		/// <summary>
		/// Outside callers have no setter for Children or ViewDescriptors, so they fill these
		/// collections rather than replace them.
		/// </summary>
		protected ControllerDescriptorCollection children;
		protected ViewDescriptorCollection viewDescriptors;
		protected TreeNodeDescriptor treeNodeDescriptor;
		protected string refId;
															
		public ControllerDescriptor()
		{
			className = "";
			assemblyName = "";
			displayName = "";
			
			children = new ControllerDescriptorCollection();
			viewDescriptors = new ViewDescriptorCollection();
			id = "";
			refId = "";
		}

		/// <summary>
		/// Unlike the parameterless constructor, this one leaves DisplayName null and ActionType at
		/// its default value.
		/// </summary>
		public ControllerDescriptor(string className, string assemblyName, ControllerViewType viewType, ControllerDisplayType displayType)
		{
			this.className = className;
			this.assemblyName = assemblyName;
			this.viewType = viewType;
			this.displayType = displayType;

			children = new ControllerDescriptorCollection();
			viewDescriptors = new ViewDescriptorCollection();

      id = "";
			refId = "";
		}

		public string Id 
		{
			get {return id;}
			set {id = value;}
		}

		public string ClassName
		{
			get { return className; }
			set { className = value; }
		}

		/// <summary>
		/// Returns the text after the last dot, so "A.B.Controller" gives "Controller" and a name
		/// with no dots comes back whole. A null ClassName throws.
		/// </summary>
		public string ClassNameWithoutNameSpace
		{
			get
			{
				string[] dummy;
				dummy = ClassName.Split (new char [] {'.'} );
				return dummy[dummy.Length - 1];
			}
		}

		public string AssemblyName
		{
			get { return assemblyName; }
			set { assemblyName = value; }
		}
 
		public ControllerViewType ViewType
		{
			get { return viewType; }
			set { viewType = value; }
		}

		public ControllerActionType ActionType
		{
			get { return actionType; }
			set { actionType = value; }
		}

		public ControllerDisplayType DisplayType
		{
			get { return displayType; }
			set { displayType = value; }
		}

		public ControllerDescriptorCollection Children
		{
			get { return children; }
		}

		public ViewDescriptorCollection ViewDescriptors
		{
			get {return viewDescriptors;}
		}

		public string DisplayName
		{
			get {return displayName;}
			set {displayName = value;}
		}

		public TreeNodeDescriptor TreeNodeDescriptor
		{
			get {return treeNodeDescriptor;}
			set {treeNodeDescriptor = value;}
		}

		/// <summary>
		/// Builds a new collection holding the same descriptor objects whose AreaType equals
		/// areaType, in their original order. When nothing matches, the result is an empty
		/// collection rather than null, and adding to or removing from it leaves viewDescriptors
		/// unchanged.
		/// </summary>
		public ViewDescriptorCollection GetViewDescriptors(AreaType areaType)
		{
			ViewDescriptorCollection retColl = new ViewDescriptorCollection();

			foreach (ViewDescriptor viewDesc in viewDescriptors)
				if (viewDesc.AreaType == areaType)
					retColl.Add(viewDesc);

			return retColl;
		}

    public string RefId
    {
      get {return refId;}
      set {refId = value;}
    }
	}
}
