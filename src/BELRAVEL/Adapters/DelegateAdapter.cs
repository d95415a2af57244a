using System.Collections.Generic;

using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Imaging;
using System.Drawing;
using BELRAVEL.Security;

namespace BELRAVEL.Adapters
{
    /// <summary>
    /// Provides an adapter for the adapters, which are used as plugins from 
    /// the external symbol tools. Thanks for this adapter, the external symbol
    /// tools dosen't get access to the BELRAVEL control internals any longer and
    /// we are free to optimize the adapters.
    /// </summary>
    internal class DelegateAdapter: IAdapter
    {
        /// <summary>
        /// Creates a new instance of the <see cref="DelegateAdapter" /> class.
        /// </summary>
        /// <param name="adapter">The external symbol adapter</param>
        public DelegateAdapter(Locker<IAdapter> adapter)
        {
            // The Locker is supplied by the caller. Every member reads LockedObject through it,
            // and after CleanUp every member except CleanUp and Navigator dereferences null.
            this.adapter = adapter;
        }

        /// <summary>
        /// The external symbol adapter
        /// </summary>
        private Locker<IAdapter> adapter;

        /// <summary>
        /// Called if the BELRAVEL control has disposed. Set the internal
        /// adapter, which is controlled by the external symbol tool
        /// to null.
        /// </summary>
        public void CleanUp()
        {
            // The locked object must be a StandardAdapter here; any other IAdapter makes the cast
            // throw.
            if (adapter != null)
            {
                // Call the adapter, to let it know, the adapter should clean up
                if (adapter.LockedObject != null)
                    ((StandardAdapter)adapter.LockedObject).CleanUp();
            }

            // Dropping the reference cuts the external tool off from the control, even when the
            // locked object was already null.
            this.adapter = null;
        }

        /// <summary>
        /// Get or set the opacity defines the transparence of the colored symbol box.
        /// </summary>
        /// <value>
        /// The opacity of the colored symbol box
        /// </value>
        public int Opacity
        {
            // Range checks belong to the wrapped adapter; AdapterBase rejects values outside
            // 0..255.
            get { return adapter.LockedObject.Opacity; }
            set { adapter.LockedObject.Opacity = value; }
        }

        /// <summary>
        /// Get or set the color for the rest symbol boxes
        /// </summary>
        /// <value>
        /// The color of the rest symbol boxes
        /// </value>
        public Color DataTypeColor
        {
            get { return adapter.LockedObject.DataTypeColor; }
            set { adapter.LockedObject.DataTypeColor = value; }
        }

        /// <summary>
        /// Get or set the color for the selected symbol boxes
        /// </summary>
        /// <value> 
        /// The color of the selected symbol boxes 
        /// </value>
        public Color SelectedColor
        {
            get { return adapter.LockedObject.SelectedColor; }
            set { adapter.LockedObject.SelectedColor = value; }
        }

        /// <summary>
        /// Get or set the color of the current editable symbol box
        /// </summary>
        /// <value> 
        /// The color of the current editable symbol box 
        /// </value>
        public Color SelectColor
        {
            get { return adapter.LockedObject.SelectColor; }
            set { adapter.LockedObject.SelectColor = value; }
        }

        /// <summary>
        /// Provide access to the current navigator instance for the source image
        /// </summary>
        /// <value>
        /// The current navigator
        /// </value>
        public INavigator Navigator
        {
            get
            {
                // This is the only forwarded member that tolerates a cleaned-up or empty locker;
                // it returns null instead of throwing.
                if (adapter == null || adapter.LockedObject == null)
                    return null;

                return adapter.LockedObject.Navigator; 
            }
        }

        /// <summary>
        /// Get or set how the text order should be precessed
        /// </summary>
        /// <value> 
        /// The current text order style 
        /// </value>
        public TextOrderStyle TextOrder
        {
            get { return adapter.LockedObject.TextOrder; }
            set { adapter.LockedObject.TextOrder = value; }
        }

        /// <summary>
        /// Specifies the mouse gestures, which are used by this adapter
        /// </summary>
        /// <value> 
        /// The mouse gesture system, mask of the trigger buttons the are used 
        /// </value>
        public MouseGestures MouseGestures
        {
            get { return adapter.LockedObject.MouseGestures; }
            set { adapter.LockedObject.MouseGestures = value; }
        }

        /// <summary>
        /// Specifies the maximum difference in pixel of two words at the same line. If the space is bigger then XX, BELRAVEL
        /// begin the next text in a new line.
        /// </summary>
        /// <value>
        /// The value in pixel, which is allowed between to words to use them in the same line.
        /// </value>
        public int LineSpaceTolerance
        {
            get { return adapter.LockedObject.LineSpaceTolerance; }
            set { adapter.LockedObject.LineSpaceTolerance = value; }
        }

        /// <summary>
        /// Maximum difference in pixel of two words of the same line. If this difference is bigger, a space character
        /// will be put in.
        /// </summary>
        /// <value>
        /// The value in pixel, which is allowed between to words without putting a space character 
        /// </value>
        public int WordSpaceTolerance
        {
            get { return adapter.LockedObject.WordSpaceTolerance; }
            set { adapter.LockedObject.WordSpaceTolerance = value; }
        }
        
        /// <summary>
        /// Specifie the number of pixels used to enlarge the of a symbol box.
        /// </summary>
        /// <value>
        /// The number of pixels allowed to enlarge the symbol empty symbol box data type.
        /// </value>
        public int BoxBorder
        {
            get { return adapter.LockedObject.BoxBorder; }
            set { adapter.LockedObject.BoxBorder = value; }
        }

        /// <summary>
        /// Get or set the active page of the document
        /// </summary>
        /// <value> 
        /// The page currently selected 
        /// </value>
        public Page ActivePage
        {
            get { return adapter.LockedObject.ActivePage; }
            set { adapter.LockedObject.ActivePage = value; }
        }

        /// <summary>
        /// Get or set the current field, which is activated
        /// </summary>
        /// <value> 
        /// The current field, which is activated by clicking or using the ctrl or tab key
        /// </value>
        public IField ActiveField
        {
            get { return adapter.LockedObject.ActiveField; }
            set { adapter.LockedObject.ActiveField = value; }
        }

        /// <summary>
        /// Get or set the image object contaioner for the image bitmap
        /// </summary>
        /// <value>
        /// The image object, which has access to the image bitmap
        /// </value>
        public BELRAVEL.Imaging.Image Image
        {
            // Read-only here: the image follows the active page of the wrapped adapter.
            get { return adapter.LockedObject.Image; }
        }

        /// <summary>
        /// Get or set the font for the result editor
        /// </summary>
        /// <value> 
        /// The font object, which is used to render the result editor windows
        /// </value>
        public System.Drawing.Font EditorFont
        {
            get { return adapter.LockedObject.EditorFont; }
            set { adapter.LockedObject.EditorFont = value; }
        }

        /// <summary>
        /// Do the editor show up automatic after selecting a field
        /// </summary>
        /// <value> 
        /// True, the editors shows up automatic after selecting a field, otherwise false. 
        /// </value>
        public bool AutoEditMode
        {
            get { return adapter.LockedObject.AutoEditMode; }
            set { adapter.LockedObject.AutoEditMode = value; }
        }

        /// <summary>
        /// Do the transferred text need a correction of spaces or line breaks. By default is this value
        /// set to true
        /// </summary>
        /// <value> 
        /// True, default correction should be used 
        /// </value>
        public bool FormatEditText
        {
            get { return adapter.LockedObject.FormatEditText; }
            set { adapter.LockedObject.FormatEditText = value; }
        }

        /// <summary>
        /// Call this method, to let the editor window popping up in the arround of the actual mouse 
        /// position
        /// </summary>
        public void ShowEditor()
        {
            adapter.LockedObject.ShowEditor();
        }

        /// <summary>
        /// Get or set the distance between the mouse position and the editor position
        /// </summary>
        /// <value> 
        /// The distance between the mouse position and the position of the editor window. 
        /// </value>
        public Size EditorDistanceToCursor
        {
            get { return adapter.LockedObject.EditorDistanceToCursor; }
            set { adapter.LockedObject.EditorDistanceToCursor = value; }
        }

        /// <summary>
        /// Used to invoke certain functionality of the adapter implementation.
        /// </summary>
        /// <param name="method" type="string">
        /// <para>
        /// Name of the method or a special command
        /// </para>
        /// </param>
        /// <param name="args" type="object">
        /// <para>
        /// List of parameters or an object which specifies the command
        /// </para>
        /// </param>
        /// <returns>
        /// <para>
        /// Returns some object or null
        /// </para>
        /// </returns>
        /// <remarks>
        /// There must be possible to call private methods of the adapter, to allow certain
        /// functionality in the adapter classes, which doesen't need to api like scex files, xml
        /// or configuration
        /// </remarks>
        public object Invoke(string method, object args)
        {
            // Results and exceptions from the wrapped adapter pass through unchanged.
            return adapter.LockedObject.Invoke(method, args);
        }

        /// <summary>
        /// Provides the text data types of a page contained in an array of 
        /// data types.
        /// </summary>
        /// <param name="page">
        /// A page
        /// </param>
        /// <param name="dataTypes">
        /// An array of text data types
        /// </param>
        /// <returns>
        /// The result, which is stored in symbol data types of each data type or
        /// null if no symbol data type is defined.
        /// </returns>
        public string[] GetDataTypeValues(IPage page, IDataType[] dataTypes)
        {
            // AutoFillProvider accepts a null result here; more than one value across a document's
            // pages leaves the field unfilled.
            return adapter.LockedObject.GetDataTypeValues(page, dataTypes);
        }

        /// <summary> 
        /// Formats the given text to match the 
        /// capitalisation of the specified data type.
        /// </summary>
        /// <param name="text">
        /// The text that should be formatted
        /// </param>
        /// <param name="field">
        /// The field that contains the type of the text to be formatted
        /// </param>
        /// <returns>
        /// A plain text string.
        /// </returns>
        public string FormatText(string text, IField field)
        {
            // AutoFillProvider applies this to each single candidate before setting the field
            // value.
            return adapter.LockedObject.FormatText(text, field);
        }

        internal void TryToJumpToSelectedDataType()
        {
            // Unlike CleanUp, this uses a safe cast, so adapters that are not a StandardAdapter
            // are skipped silently.
            StandardAdapter standardAdapter = adapter.LockedObject as StandardAdapter;
            if (standardAdapter != null)
                standardAdapter.TryToJumpToSelectedDataType(); 
        }

        /// <summary>
        /// If there are several data types with the same caption, one can jump to
        /// the next one. Set this propertie to false which disables this functionality.
        /// </summary>
        /// <value>
        /// True if jumping is enable, otherwise false
        /// </value> 
        public bool JumpToSelectedDataType
        {
            get { return adapter.LockedObject.JumpToSelectedDataType; }
            set { adapter.LockedObject.JumpToSelectedDataType = value; }
        }

        public int PAWAfterMouseMove
        {
            get
            {
                return adapter.LockedObject.PAWAfterMouseMove;
            }
            set
            {
                adapter.LockedObject.PAWAfterMouseMove = value;
            }
        }

        /// <summary>
        /// If manual text selection is done and conducted over several lines, this options
        /// determines what happens when the end of the line is reached and, before text selection
        /// can be continued, the cursor has to be moved to the next line.
        /// If the option is enable, the selection are will be extended by the longest possible character
        /// string on the next line and text selection will be continued. If disable, nothing will happen.
        /// </summary>
        /// <value>
        /// True if text selection is enable, otherwise false
        /// </value>
        public bool EnableTextSelection
        {
            get { return adapter.LockedObject.EnableTextSelection; }
            set { adapter.LockedObject.EnableTextSelection = value; }
        }
    }
}
