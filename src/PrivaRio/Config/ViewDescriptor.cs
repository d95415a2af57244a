using System;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace AlraVia.Cafe.Config
{
	/// <summary>
	/// Describes one view. Column and sort settings apply to list displays, and DisplayMode
	/// defaults to View.List.
	/// </summary>
	public class ViewDescriptor : ItemDescriptor
	{
		protected string id;
		protected string description;
		protected string className;
		protected string assemblyName;
		protected string viewTitle;
		protected string helpContext;
		protected string hugeIconName;
		protected string smallIconName;
		protected AreaType areaType;
		protected System.Windows.Forms.View displayMode;
		private int initialWidth;
		private int initialHeight;
		protected Boolean usePersistantNameSpaceFilter;
		protected ColumnDescriptorCollection columnDescriptors;
    /// <summary>
    /// Not created by either constructor, so it stays null until it is set.
    /// </summary>
    private ViewDescriptorCollection viewDescriptors;
		private Boolean hasChangeOrderBar = true;
    /// <summary>
    /// -1 means no sort column is chosen.
    /// </summary>
    private int sortColumnIndex = -1;
    private SortOrder sortOrder = SortOrder.Ascending;

		public ViewDescriptor()
		{
			displayMode = System.Windows.Forms.View.List;
			helpContext = "";
			columnDescriptors = new ColumnDescriptorCollection();
		}

		public ViewDescriptor(string className, string assemblyName, string viewTitle, AreaType areaType)
		{
			this.className = className;
			this.assemblyName = assemblyName;
			this.viewTitle = viewTitle;
			this.helpContext = "";
			this.areaType = areaType;
			displayMode = System.Windows.Forms.View.List;
			columnDescriptors = new ColumnDescriptorCollection();
		}

		public string Id 
		{
			get {return id;}
			set {id = value;}
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string ClassName
		{
			get { return className; }
			set { className = value; }
		}

		/// <summary>
		/// Text after the last dot, e.g. "A.B.MyView" gives "MyView". Throws if ClassName is null.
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

		public string ViewTitle
		{
			get { return viewTitle; }
			set { viewTitle = value; }
		}

		public string HelpContext
		{
			get { return helpContext; }
			set { helpContext = value; }
		}

		public string HugeIconName
		{
			get {return hugeIconName;}
			set {hugeIconName = value;}
		}

		public string SmallIconName
		{
			get {return smallIconName;}
			set {smallIconName = value;}
		}

		public AreaType AreaType
		{
			get { return areaType; }
			set { areaType = value; }
		}

		public System.Windows.Forms.View DisplayMode
    {
			get { return displayMode; }
			set { displayMode = value; }
		}

		public int InitialWidth 
		{
			get {return initialWidth;}
			set {initialWidth = value;}
		}

		public int InitialHeight 
		{
			get {return initialHeight;}
			set {initialHeight = value;}
		}

		/// <summary>
		/// This determines whether this view has a ChangeOrderBar wich can be used to move items of this view by dragging.
		/// </summary>
		public Boolean HasChangeOrderBar 
		{
			get {return hasChangeOrderBar;}
			set {hasChangeOrderBar = value;}
		}

		/// <summary>
		/// The index of the column by which the list view control is sorted.
		/// You can use the int values 0 to n to identify your columns
		/// </summary>
    public int SortColumnIndex 
    {
      get {return sortColumnIndex;}
      set {sortColumnIndex = value;}
    }

    /// <summary>
    /// This can be used to set the for example a query list to descending order(z-a)
    /// </summary>
    public SortOrder SortOrder 
    {
      get {return sortOrder;}
      set {sortOrder = value;}
    }

		/// <summary>
		/// This Property holds the info wether all controllers of this view should share their namespace filters.
		/// </summary>
		public Boolean UsePersistantNameSpaceFilter 
		{
			get {return usePersistantNameSpaceFilter;}
			set {usePersistantNameSpaceFilter = value;}
		}

    /// <summary>
    /// The setter can replace the collection with null.
    /// </summary>
    public ColumnDescriptorCollection ColumnDescriptors 
    {
      get {return columnDescriptors;}
      set {columnDescriptors = value;}
    }

		/// <summary>
		/// Each viewDescriptor object may have containe a column of viewDescriptor object for child views.
		/// </summary>
		public ViewDescriptorCollection ViewDescriptors 
		{
			get {return viewDescriptors;}
			set {viewDescriptors = value;}
		}
	}
}
