using System;
using System.Drawing;
using System.Runtime.InteropServices;
using BELRAVEL.COM;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL
{
	/// <summary>
	/// Class for Event Argument
	/// </summary>
	[Guid("C1E58EB7-5E7E-45F9-878A-7A86F0A8BC0B")]
    [ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class FieldValueChangedEventArgs : EventArgs, IFieldValueChangedEventArgs, IFieldValueChangedEventArgsEx, IFieldValueChangedEventArgs2, IMultiFieldValueChangedEventArgs, BELRAVEL.COM.IMultiFieldValueChangedEventArgs
	{
		#region Private Members

		/// <summary>
		/// Field the event refers to; may be replaced through ActiveField after construction.
		/// </summary>
		protected IField activeField;

		protected string fieldValue;

		protected bool changedByClick;

		/// <summary>
		/// The rectangle that envelope all lines that built the field value
		/// </summary>
		protected System.Drawing.Rectangle envelopingBox = System.Drawing.Rectangle.Empty;

        /// <summary>
        /// The rectangle that the user has designated for the field value
        /// </summary>
        protected System.Drawing.Rectangle userZone = System.Drawing.Rectangle.Empty;

		protected ResultManager resultManager;

		protected int fieldIndex;

		protected int fieldCount;

		protected bool changedByAutoFill;

		#endregion

		#region Public Methods

		/// <summary>
		/// Single-field change. Index and Count stay zero and ChangedByAutoFill stays false, so
		/// handlers can tell this apart from an auto-fill change.
		/// </summary>
		public FieldValueChangedEventArgs(IField field, string fieldValue, bool changedByClick)
		{
			ActiveField = field;
			Value = fieldValue;
			this.changedByClick = changedByClick;
		}

        /// <summary>
        /// Like the plain constructor, but also keeps the zone the user marked. EnvelopingZone is
        /// still derived from the result lines.
        /// </summary>
        public FieldValueChangedEventArgs(IField field, string fieldValue, bool changedByClick, System.Drawing.Rectangle userZone)
        {
            this.ActiveField = field;
            this.Value = fieldValue;
            this.changedByClick = changedByClick;
            this.userZone = userZone;
        }

		/// <summary>
		/// Auto-fill change for one field out of several. fieldIndex and fieldCount are stored as
		/// given, with no range check against each other.
		/// </summary>
		public FieldValueChangedEventArgs(IField field, string fieldValue, bool changedByClick, 
			int fieldIndex, int fieldCount) : this(field, fieldValue, changedByClick)
		{
			this.fieldIndex = fieldIndex;
			this.fieldCount = fieldCount;

			// Only this constructor sets the flag, so ChangedByAutoFill is true exactly when Index
			// and Count were supplied.
			changedByAutoFill = true;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the active field Value.
		/// </summary>
		/// <value>The active field.</value>
		public virtual IField ActiveField
		{
			get{ return activeField; }
			set{ activeField = value; }
		}

		/// <summary>
		/// Gets or sets the active field value.
		/// </summary>
		/// <value>The value.</value>
		public virtual string Value
		{
			get{ return fieldValue; }
			set{ fieldValue = value; }
		}

		/// <summary>
		/// Must be set before Lines, Words, WordsClickOrder or EnvelopingZone is read; those read
		/// through it with no null check.
		/// </summary>
		public virtual ResultManager ResultManager
		{
			get{ return resultManager; }
			set{ resultManager = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether if the active field was selected 
		/// or changed by mouse click.
		/// </summary>
		/// <value><c>true</c> ol mouse click; otherwise, <c>false</c>.</value>
		public virtual bool ChangedByClick
		{
			get{ return changedByClick; }
			set{ changedByClick = value; }
		}

		/// <summary>
		/// Gets the rectangle that envelopes all the lines used for 
		/// creating the field value.
		/// </summary>
		public System.Drawing.Rectangle EnvelopingZone
		{
			get
			{
				// Computed lazily and cached. Rectangle.Empty means "not yet computed", so when
				// the union itself comes out empty (for example with no lines) it is computed
				// again on every read.
				if(envelopingBox.Equals(System.Drawing.Rectangle.Empty))
				{
					// The union grows one line at a time, starting from the empty box; which
					// rectangle results depends on how Line.CombineBox treats the empty start
					// value.
					foreach(Line line in Lines)
					{
						envelopingBox = Line.CombineBox(envelopingBox, line.Zone);
					}
				}

				return envelopingBox;
			}
		}

		/// <summary>
		/// Gets the rectangle designated by a user for the field value.
		/// </summary>
		public System.Drawing.Rectangle UserZone
		{
			get { return this.userZone; }
		}
        
		/// <summary>
		/// Get a LineCollection.
		/// </summary>
		/// <value>Lines collection.</value>
		public LineCollection Lines
		{
			get{ return resultManager.Lines; }
		}

		/// <summary>
		/// Get all words.
		/// </summary>
		/// <value>Words.</value>
		public WordCollection Words
		{
			get{ return resultManager.Words; }
		}

		/// <summary>
		/// Get all words by click-order.
		/// </summary>
		/// <value>Words.</value>
		public WordCollection WordsClickOrder
		{
			get{ return resultManager.WordsClickOrder; }
		}

		#endregion

		#region IFieldValueChangedEventArgs2 Members

		/// <summary>
		/// Get a LineCollection.
		/// </summary>
		/// <value>Lines collection.</value>
		ILineCollection IFieldValueChangedEventArgs2.Lines
		{
			get{ return resultManager.Lines; }
		}

		/// <summary>
		/// Get all words.
		/// </summary>
		/// <value>Words.</value>
		IWordCollection IFieldValueChangedEventArgs2.Words
		{
			get{ return resultManager.Words; }
		}

		/// <summary>
		/// Get all words by click-order.
		/// </summary>
		/// <value>Words.</value>
		IWordCollection IFieldValueChangedEventArgs2.WordsClickOrder
		{
			get{ return resultManager.WordsClickOrder; }
		}

		/// <summary>
		/// Gets the rectangle that envelopes all the lines used for 
		/// creating the field value.
		/// </summary>
		Rectangle IFieldValueChangedEventArgs2.EnvelopingZone
		{
			// COM callers get a separate BELRAVEL.Rectangle wrapper, so changing it does not change the
			// cached enveloping box.
			get{ return new Rectangle(EnvelopingZone); }
		}

		/// <summary>
		/// Gets the rectangle defined by a user for the field value.
		/// </summary>
		Rectangle IFieldValueChangedEventArgs2.UserZone
		{
			// Also a wrapper, so COM callers cannot alter the stored user zone.
			get { return new Rectangle(UserZone); }
		}

		#endregion

		#region IMultiFieldValueChangedEventArgs Members

		public int Index
		{
			get{ return fieldIndex; }
		}

		public int Count
		{
			get{ return fieldCount; }
		}

		public bool ChangedByAutoFill
		{
			get{ return changedByAutoFill; }
		}

		/// <summary>
		/// The explicit COM implementations return the same fields as the public properties, so
		/// both views always agree.
		/// </summary>
		int BELRAVEL.COM.IMultiFieldValueChangedEventArgs.Index
		{
			get{ return fieldIndex; }
		}

		int BELRAVEL.COM.IMultiFieldValueChangedEventArgs.Count
		{
			get{ return fieldCount; }
		}

		bool BELRAVEL.COM.IMultiFieldValueChangedEventArgs.ChangedByAutoFill
		{
			get{ return changedByAutoFill; }
		}

		#endregion
	}

	/// <summary>
	/// Class for Event Argument
	/// </summary>
	[Guid("AD708600-90C2-485D-84DE-8A97820EE0B1")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
	public class PageActivatedEventArgs : EventArgs, IPageActivatedEventArgs
	{
		#region Private Members

		protected IPage activePage;

		protected IPage previousPage;
		#endregion
		
		#region Public Methods

		/// <summary>
		/// Argument order is previous then active, the reverse of the property order.
		/// </summary>
		public PageActivatedEventArgs(IPage prev, IPage active)
		{
			ActivePage = active;
			PreviousPage = prev;
		}

		#endregion

		#region Public Properties
		
		/// <summary>
		/// Gets or sets the active page.
		/// </summary>
		/// <value>The active page.</value>
		public IPage ActivePage
		{
			get{ return activePage; }
			set { activePage = value; }
		}

		/// <summary>
		/// Gets or sets the previous page.
		/// </summary>
		/// <value>The previous page.</value>
		public IPage PreviousPage
		{
			get{ return previousPage; }
			set { previousPage = value; }
		}
		#endregion
	}

	/// <summary>
	/// Class for Event Argument
	/// </summary>
	[Guid("882981C3-694D-4417-8995-EA57C81A6F26")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ConfigurationChangedEventArgs : EventArgs, IConfigurationChangedEventArgs
	{
		#region Private Members

		protected IConfiguration activeConfiguration;

		protected IConfiguration previousConfiguration;

		#endregion

		#region Public Methods
		/// <summary>
		/// Takes previous then active, the same order as PageActivatedEventArgs.
		/// </summary>
		public ConfigurationChangedEventArgs(IConfiguration prev, IConfiguration active)
		{
			activeConfiguration = active;
			previousConfiguration = prev;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the active configuration.
		/// </summary>
		/// <value>The active configuration.</value>
		public IConfiguration ActiveConfiguration
		{
			get{ return activeConfiguration; }
			set { activeConfiguration = value; }
		}

		/// <summary>
		/// Gets or sets the previous configuration.
		/// </summary>
		/// <value>The previous configuration.</value>
		public IConfiguration PreviousConfiguration
		{
			get{ return previousConfiguration; }
			set { previousConfiguration = value; }
		}
		
		#endregion
	}

	/// <summary>
	/// Class for Event Argument: NavigatorLabelChanged
	/// </summary>
	[Guid("36D7E6AE-52AA-4A57-BCAD-92EEF790337C")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class NavigatorLabelChangedEventArgs : EventArgs, INavigatorLabelChangedEventArgs
	{
		#region Private Members

		protected string previousText;

		#endregion

		#region Public Methods

		public NavigatorLabelChangedEventArgs(string previousText)
		{
			this.previousText = previousText;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the text of the control before the click event was registred.
		/// </summary>
		/// <value>The previous text.</value>
		public string PreviousText
		{
			get 
			{ 
				return previousText; 
			}
		}
		#endregion
	}

	/// <summary>
	/// Class for Event Argument
	/// </summary>
	[Guid("69FC341C-B0EA-419A-8D1B-81AC2C07FE08")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class FieldActivatingEventArgs : EventArgs, IFieldActivatingEventArgs
	{
		#region Private Members

		protected bool handled;

		#endregion
		
		#region Public Methods

		public FieldActivatingEventArgs(FieldActivatingDirection direction)
		{
			// Starts unhandled; a handler sets Handled to true to mark the activation as dealt
			// with.
			this.handled = false;
			this.Direction = direction;
		}

		#endregion

		#region Public Properties

		public bool Handled
		{
			get { return this.handled; }
			set { this.handled = value; }
		}

		public FieldActivatingDirection Direction { get; set; }

		#endregion
	}

	/// <summary>
	/// Immutable: both documents are fixed at construction, unlike the page and configuration
	/// arguments, which have setters.
	/// </summary>
	public class DocumentChangedEventArgs : EventArgs, IDocumentChangedEventArgs
	{
		#region Private Members
		
		private readonly IDocument active;
		
		#endregion
		
		#region Public Constructor
		public DocumentChangedEventArgs(IDocument previous, IDocument active)
		{
			PreviousDocument = previous;
			this.active = active;
		}
		#endregion
		
		#region Public Properties
		
		public IDocument PreviousDocument { get; }
		
		public IDocument ActiveDocument => active;
		#endregion
	}
}
