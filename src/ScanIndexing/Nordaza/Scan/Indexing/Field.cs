using System;
using System.Drawing;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using XImaging;

using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.CommonLibrary;

using Nordaza.Scan.Areas;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.App.Scripting;
using Nordaza.Scan.Indexing.FieldTypes;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// Encapsulates a single indexing field.
	/// </summary>
	public class Field
	{		

        #region Fields

        #region Attribute prefix

        /// <summary>
        /// Prefix for an attribute saved in the stock of the persistent document
        /// </summary>
        public const string AttrId = "Indexing:";

        #endregion

        #region General

        /// <summary>
        /// The defined indexing field type
        /// </summary>
        private IFieldType m_FieldType;

        /// <summary>
        /// The image selection used for the field definition
        /// </summary>
        private IDocumentSelection m_Selection;

        #endregion

        #region XmlStore

        /// <summary>
        /// The name of the indexing field
        /// </summary>
        [ConfigNodeValue( "Name" )]
        private string m_Name = "";

        /// <summary>
        /// The display name of this indexing field
        /// </summary>
        [ConfigNodeValue( "DisplayName" )]
        private string m_DisplayName = "";

        /// <summary>
        /// The initialization script
        /// </summary>
        [ConfigNodeValue( "InitializationScript" )]
        private string m_InitializationScript = "";

        /// <summary>
        /// The initialization script
        /// </summary>
        [ConfigNodeValue( "InitScript" )]
        private string m_SelectionScript = "";

        /// <summary>
        /// The validation script
        /// </summary>
        [ConfigNodeValue( "ValidationScript" )]
        private string m_ValidationScript = "";

        /// <summary>
        /// The update script
        /// </summary>
        [ConfigNodeValue( "UpdateScript" )]
        private string m_UpdateScript = "";

        /// <summary>
        /// The definition mandatory for this field
        /// </summary>
        [ConfigNodeValue( "Mandatory" )]
        private bool m_Mandatory = false;

        [ConfigNodeValue( "MandatorySemantics" )]
        private int m_MandatorySemantics = (int)MandatorySemanticsEnum.all;

        /// <summary>
        /// The default value of this field
        /// </summary>
        [ConfigNodeValue( "DefaultValue" )]
        private string m_DefaultValue = "";

        /// <summary>
        /// The field owner type
        /// </summary>
        [ConfigNodeValue( "Owner" )]
        private FieldOwner m_Owner = new FieldOwner( FieldOwner.Type.Document );

        /// <summary>
        /// The top area value of the indexing field on the image
        /// </summary>
        [ConfigNodeValue( "Position:top" )]
        private int m_rectTop;
        /// <summary>
        /// The left area value of the indexing field on the image
        /// </summary>
        [ConfigNodeValue( "Position:left" )]
        private int m_rectLeft;
        /// <summary>
        /// The bottom area value of the indexing field on the image
        /// </summary>
        [ConfigNodeValue( "Position:bottom" )]
        private int m_rectBottom;
        /// <summary>
        /// The right area value of the indexing field on the image
        /// </summary>
        [ConfigNodeValue( "Position:right" )]
        private int m_rectRight;

        /// <summary>
        /// The number of possible values for this index 
        /// number of element in the value array
        /// </summary>
        [ConfigNodeValue( "Count" )]
        private int m_Count = 1;

        /// <summary>
        /// The maximum allowed different values given by the CountIncreasible property.
        /// </summary>
        [ConfigNodeValue( "CountMax" )]
        private int m_CountMax = 1;

        /// <summary>
        /// The plugin can save plugin specific data 
        /// in the field for the plugin
        /// </summary>
        [ConfigNodeValue( "PluginData" )] 
        private string m_PluginData = "";

        /// <summary>
        /// Describe the client where the field is used
        /// </summary>
        [ConfigNodeValue( "UserSystem" )]
        private string m_UserSystem = "";

        /// <summary>
        /// Describe the category name where the index belongs to
        /// </summary>
        [ConfigNodeValue( "Category" )]
        private string m_Category = "";

        /// <summary>
        /// Describe the setname where the index belongs to
        /// </summary>
        [ConfigNodeValue( "SetName" )]
        private string m_SetName = "";

        /// <summary>
        /// Describe the row id the index field has
        /// </summary>
        [ConfigNodeValue( "RowIndex" )]
        private int m_RowIndex = 0;

        /// <summary>
        /// Number of default values for this indexing field.
        /// </summary>
        [ConfigNodeValue( "DefaultValueCount" )]
        private int m_DefaultValueCount = 1;

        /// <summary>
        /// Define default values for this indexing field.
        /// </summary>
        [ConfigNodeValue( "DefaultValues" )]
        private object[] m_DefaultValues = new object[] {""};

        /// <summary>
        /// If this is true, the user can increase the number of values.
        /// </summary>
        [ConfigNodeValue( "CountUnlimited" )]
        private bool m_CountUnlimited;

        /// <summary>
        /// If this is true, the user can change the number of values.
        /// </summary>
        [ConfigNodeValue( "CountUnLocked" )]
        private bool m_CountUnLocked;

        #endregion

        /// <summary>
        /// Value taken from the indexing field.
        /// </summary>
        internal ArrayList m_Value = new ArrayList( 1 );
        
        #endregion

        #region Public members

        public FieldCollection Children = new FieldCollection();

        #endregion

        #region Constructor

        /// <summary>
        /// Create a indexing field whose indexing value can be stored in the document.
        /// </summary>
        public Field()
		{
		}

		/// <summary>
		/// Create a new indexing field.
		/// </summary>
		/// <param name="name">Name of the field</param>
		/// <param name="displayName">Display name used to present this field</param>
		/// <param name="fieldType">Type used to represent this field</param>
		public Field( string name, string displayName, IFieldType fieldType, bool mandatory ) : this( name, displayName, fieldType, mandatory, 1 )
		{
		}
        public Field( string name, string displayName, IFieldType fieldType, bool mandatory, int count )
        {
            m_Name = name;
            m_DisplayName = displayName;
            m_FieldType = fieldType;
            m_Mandatory = mandatory;

            // Count must be set before UpdateValues, because UpdateValues sizes the value list
            // from m_Count.
            Count = count;

            UpdateValues( m_DefaultValue );

            UpdateDefaultValues();
        }

        public Field( string category, string setName, string displayName, int rowIndex, IFieldType fieldType, bool mandatory )
        {
            m_Category = category;
            m_SetName = setName;
            m_RowIndex = rowIndex;
            m_DisplayName = displayName;
            m_FieldType = fieldType;
            m_Mandatory = mandatory;

            Count = 1;

            if( m_SetName.Length > 0 )
            {
                // With a set name, the name is Category:SetName:RowIndex:DisplayName, e.g.
                // "Inv:Lines:2:Amount". Without one it is Category:DisplayName.
                m_Name = string.Format( "{0}:{1}:{2}:{3}", m_Category, m_SetName, m_RowIndex, m_DisplayName );
            }
            else
            {
                m_Name = string.Format( "{0}:{1}", m_Category, m_DisplayName );
            }

            UpdateValues( m_DefaultValue );

            UpdateDefaultValues();
        }

        /// <summary>
        /// Create a new indexing field.
        /// </summary>
        /// <param name="node">Serialization for this indexing field.</param>
        public Field( IConfigNode node )
		{
			this.Deserialize( node );
		}

        #endregion

        #region Public methods

        public override string ToString()
        {
            string sName = "?";
            if( this.Name != null )
            {
                sName = this.Name;
            }

            string sFieldType = "?";
            if( this.FieldType != null )
            {
                sFieldType = this.FieldType.DisplayName;
            }

            return string.Format( "Field {0} Type={1}", sName, sFieldType );
        }

        /// <summary>
        /// Present the configuration of this indexing field.
        /// </summary>
        /// <param name="parent">Hosting control for this dialog.</param>
        public void Configure( Control parent )
		{
		}

                /// <summary>
        /// Store this filter for persistence.
        /// </summary>
        /// <param name="node">Configuration node to receive filter definition.</param>
        public void Serialize( IConfigNode node )
        {
            // update DefaultValueCount
            m_DefaultValueCount = m_DefaultValues.Length;

            // serialize field value types
            ConfigNodeOperations.Transform( node, this );
            node.SetString( "FieldType", m_FieldType.GetType().FullName );
            this.m_FieldType.Serialize( node.GetSubNode( "FieldData" ) );

            // serialize children
            this.Children.Serialize( node.GetSubNode( "SubFields" ) );
        }

        /// <summary>
        /// Restore the filter from a configuration node.
        /// </summary>
        /// <param name="node">The configuration node that holds this filter.</param>
        public void Deserialize( IConfigNode node )
        {
            // DefaultValueCount is read before the bulk transform because its setter resizes and
            // blanks the default array; run after the transform, it would wipe the serialized
            // DefaultValues.
            try
            {
                // first retrieve value of DefaultValueCount to resize DefaultValues so we do not loose the serialized values
                this.DeserializeDefaultValueCount( node );
                
                // deserialize field value types
                ConfigNodeOperations.Transform( this, node, false );
                this.Children.Deserialize( node.GetSubNode( "SubFields" ) );
            }
            catch( MissingValueException ex )
            {
                System.Diagnostics.Trace.WriteLine( ex.Message );
            }

            // The field type is created outside the try block, so it is built even when the
            // transform stopped early on a missing value.
            this.m_FieldType = FieldTypeManager.CreateFieldType( node.GetString( "FieldType" ), node.GetSubNode( "FieldData" ) );

            // Values are reset to the single DefaultValue first, then overlaid per slot by
            // UpdateDefaultValues. That order lets per-slot defaults win over the shared one.
            UpdateValues( m_DefaultValue );

            UpdateDefaultValues();
        }

        public object ReadIndexingValue( Control control, int index )
        {
            try
            {
                // Retrieve value from control and store it for access later
                this.m_Value[index] = FieldType.ReadIndexingValue( control );
            }
            catch( ValidationException ex )
            {
                // With combo box auto-complete, a value that fails validation is cleared, so a
                // stale earlier value is not kept. The exception is still rethrown in every case.
                if( this.FieldType is FieldTypeList && FieldTypeList.EnableComboBoxAutoComplete == true )
                {
                    this.m_Value[index] = null;
                }

                // bubble up exception
                throw ex;
            }

            return this.m_Value[index];
        }

        public void UpdateControl( Control control, int index )
        {
            // A negative index clears the control to an empty string and does not touch the stored
            // values.
            if( index < 0 )
            {
                this.FieldType.UpdateControl( control, string.Empty );
                return;
            }

            // Key lookup tables also need the slot index, so they go through their own update
            // method.
            if( this.FieldType is FieldTypeStringTableKeyLookup )
            {
                FieldTypeStringTableKeyLookup ftctkl = this.FieldType as FieldTypeStringTableKeyLookup;
                ftctkl.UpdateTKLControl( control, this.m_Value[index], index );
            }
            else
            {
                this.FieldType.UpdateControl( control, this.m_Value[index] );
            }
        }

        public void UpdateValues( object value )
        {
            // This replaces the list rather than filling it, so references to the old Values list
            // held elsewhere stop tracking this field. The length always equals m_Count.
            m_Value = ArrayList.Repeat( value, this.m_Count );
        }

        #endregion

        #region Private helpermethods

        private void DeserializeDefaultValueCount( IConfigNode node )
        {
            try
            {
                this.DefaultValueCount = (int)node.GetLong( "DefaultValueCount" );
            }
            catch( MissingValueException ex )
            {
                System.Diagnostics.Trace.WriteLine( ex.Message );
            }
        }

        // check validity of m_DefaultValues and assign DefaultValues to m_Value
        void UpdateDefaultValues()
        {
            for( int i = 0; i < m_DefaultValues.Length; i++ )
            {
                // Slots beyond the current Count are skipped, so a default array longer than Count
                // never writes past the end of m_Value. Null defaults leave the shared
                // DefaultValue in place.
                if( m_DefaultValues[i] != null && i < m_Count )
                {
                    m_Value[ i ] = m_DefaultValues[ i ];
                }
            }
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Set a value for a specific default value index.
        /// </summary>
        /// <param name="index">Index of the specific default value, which will be changed.</param>
        /// <param name="value">The default value.</param>
        public void SetDefaultValue( int index, object value )
        {
            if( index >= 0 && index < m_DefaultValues.Length )
            {
                m_DefaultValues[ index ] = value;
            }
        }

        /// <summary>
        /// Get a default value for a specific index.
        /// </summary>
        /// <param name="index">Index of the default value.</param>
        /// <returns>Corresponding default value.</returns>
        public object GetDefaultValue( int index )
        {
            if( index >= 0 && index < m_DefaultValues.Length )
            {
                return m_DefaultValues[ index ];
            }

            return "";
        }

        /// <summary>
        /// Get or set the selection for this indexing field.
        /// </summary>
        public IDocumentSelection Selection
        {
            get
            {
                return m_Selection;
            }
            set
            {
                m_Selection = value;
            }
        }

        /// <summary>
        /// The (unique) name of this indexing field.
        /// Note: The group and the setname values are included into the new Name
        /// </summary>
        /// 
        public string Name
        {
            get
            {
                // For set members the name is rebuilt on every read, so a change to RowIndex or
                // DisplayName shows here and any name assigned through the setter is replaced.
                if( m_SetName.Length > 0 )
                {
                    m_Name = string.Format( "{0}:{1}:{2}:{3}", m_Category, m_SetName, m_RowIndex, m_DisplayName );
                }
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// Get or set the display name of this indexing field.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
            set
            {
                m_DisplayName = value;
            }
        }

        /// <summary>
        /// Get or set the default value of this indexing field.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return m_DefaultValue;
            }
            set
            {
                m_DefaultValue = value;
            }
        }

        /// <summary>
        /// Get or set the field type of this indexing field.
        /// </summary>
        public IFieldType FieldType
        {
            get
            {
                return m_FieldType;
            }
            set
            {
                m_FieldType = value;
            }
        }

        /// <summary>
        /// Initialization script for this indexing field.
        /// </summary>
        public string InitializationScript
        {
            get
            {
                return m_InitializationScript;
            }
            set
            {
                m_InitializationScript = value;
            }
        }

        /// <summary>
        /// Initialization script for this indexing field.
        /// </summary>
        public string InitScript
        {
            get
            {
                return m_SelectionScript;
            }
            set
            {
                m_SelectionScript = value;
            }
        }

        /// <summary>
        /// Validation script for this indexing field.
        /// </summary>
        public string ValidationScript
        {
            get
            {
                return m_ValidationScript;
            }
            set
            {
                m_ValidationScript = value;
            }
        }

        /// <summary>
        /// Update script for this indexing field.
        /// </summary>
        public string UpdateScript
        {
            get
            {
                return m_UpdateScript;
            }
            set
            {
                m_UpdateScript = value;
            }
        }


        public bool Mandatory
        {
            get
            {
                return m_Mandatory;
            }
            set
            {
                m_Mandatory = value;
            }
        }


        public enum MandatorySemanticsEnum
        {
            all, one
        }
        public MandatorySemanticsEnum MandatorySemantics
        {
           
            get
            {
                // Any stored integer other than 0 is read as "one", so unknown values from a
                // configuration fall back to that semantics.
                switch( m_MandatorySemantics )
                {
                    case 0:
                        return MandatorySemanticsEnum.all;
                    default:
                        return MandatorySemanticsEnum.one;
                }
            }
            set
            {
                m_MandatorySemantics = 
                    (value == 0) ? 
                    (int)MandatorySemanticsEnum.all : 
                    (int)MandatorySemanticsEnum.one;
            }
        }

        public void SetValue( int index, object value )
        {
            this.Values[ index ] = value;
        }

        public object GetValue( int index )
        {
            return this.Values[ index ];
        }

        /// <summary>
        /// Get or set the stored value.
        /// </summary>
        public object Value
        {
            get
            {
                if( m_Value.Count == 0 )
                {
                    return null;
                }
                return m_Value[0];
            }
            set
            {
                m_Value[0] = value;
            }
        }

        public ArrayList Values
        {
            get
            {
                return m_Value;
            }
        }
        /// <summary>
        /// Get or set the filterarea for this indexing field.
        /// Rect (left, top, right, bottom) are in mm
        /// </summary>
        public Rect FieldPageArea
        {
            get
            {
                Rect rect;
                rect.bottom = m_rectBottom;
                rect.top = m_rectTop;
                rect.right = m_rectRight;
                rect.left = m_rectLeft;
                return rect;
            }
            set
            {
                m_rectLeft = value.left;
                m_rectTop = value.top;
                m_rectRight = value.right;
                m_rectBottom = value.bottom;
            }
        }

        /// <summary>
        /// Get or set the filterarea for this indexing field.
        /// Rect (left, top, right, bottom) are in px
        /// </summary>
        public Rect IndexArea
        {
            get
            {
                return this.FieldPageArea;
            }
            set
            {
                XImage image = null;

                // The image reference is taken under a read lock on the stock. The conversion work
                // that follows runs after the lock is released.
                using( new StockReadLock( m_Selection.PersistentStock ) )
                {
                    // Image snapshot zur Definition einlesen
                    if( m_Selection.FocusedPage != null && m_Selection.FocusedPage.Image != null )
                    {
                        image = m_Selection.FocusedPage.Image.Data;
                    }
                }

                if( image != null )
                {
                    // The incoming rectangle is converted with the page image's resolution before
                    // it is stored. When there is no focused image, the assignment is silently
                    // dropped.
                    RectangularArea area = new RectangularArea( value.left, value.top, value.right, value.bottom, image.HorizontalResolution, image.VerticalResolution );
                    Rectangle areaRect = area.GetAreaRectangle();
                    m_rectBottom = areaRect.Bottom;
                    m_rectTop = areaRect.Top;
                    m_rectRight = areaRect.Right;
                    m_rectLeft = areaRect.Left;
                }
            }
        }

        /// <summary>
        /// Get or set the unit for this indexing field.
        /// </summary>
        public string Unit
        {
            get
            {
                if( m_FieldType != null )
                {
                    return this.m_FieldType.Unit;
                }

                return null;
            }
            set
            {
                if( m_FieldType != null )
                {
                    if( this.m_FieldType.Unit != value )
                    {
                        this.m_FieldType.Unit = value;
                    }
                }
            }
        }

        /// <summary>
        /// Get or set the precision.
        /// </summary>
        public int Precision
        {
            get
            {
                if( m_FieldType != null )
                {
                    return this.m_FieldType.Precision;
                }

                return 0;
            }
            set
            {
                if( m_FieldType != null )
                {
                    this.m_FieldType.Precision = value;
                }
            }
        }

        /// <summary>
        /// Get or set the scale.
        /// </summary>
        public int Scale
        {
            get
            {
                if( m_FieldType != null )
                {
                    return this.m_FieldType.Scale;
                }

                return 0;
            }
            set
            {
                if( m_FieldType != null )
                {
                    this.m_FieldType.Scale = value;
                }
            }
        }

        public bool ReadOnly
        {
            get
            {
                if( m_FieldType != null )
                {
                    return m_FieldType.ReadOnly;
                }
            
                return false;
            }
            set
            {
                if( m_FieldType != null )
                {
                    m_FieldType.ReadOnly = value;
                }
            }
        }

        public bool Visible
        {
            get
            {
                if( m_FieldType != null )
                {
                    return m_FieldType.Visible;
                }
            
                return true;
            }
            set
            {
                if( m_FieldType != null )
                {
                    m_FieldType.Visible = value;
                }
            }
        }

        public bool SkipFocus
        {
            get
            {
                if( m_FieldType != null )
                {
                    return m_FieldType.SkipFocus;
                }
            
                return false;
            }
            set
            {
                if( m_FieldType != null )
                {
                    m_FieldType.SkipFocus = value;
                }
            }
        }

        /// <summary>
        /// Get or set the owner type for this indexing field.
        /// </summary>
        public FieldOwner Owner
        {
            get
            {
                return m_Owner;
            }
            set
            {
                m_Owner = value;
            }
        }

        #endregion

        #region Zones

        public MemoryStream GetZoneImage( ZoneEncoding encoding )
        {
            XImage image = null;
            
            using( new StockReadLock( m_Selection.PersistentStock ) )
            {
                // Image snapshot zur Definition einlesen
                if( m_Selection.FocusedPage != null && m_Selection.FocusedPage.Image != null )
                {
                    image = m_Selection.FocusedPage.Image.Data;
                }
                else
                {
                    return null;
                }
            }

            // Only a rectangle with positive width and height gives an image; a degenerate zone
            // returns null, just as a missing page does.
            if( m_rectLeft < m_rectRight && m_rectTop < m_rectBottom )
            {
                MemoryStream outputStream = new MemoryStream();
                EncodeFormat format;
                // Auto picks JPEG for images with more than one bit per sample and TIFF for
                // bilevel images.
                if( encoding == ZoneEncoding.Jpg || ( encoding == ZoneEncoding.Auto && image.BitsPerSample > 1 ) )
                {
                    format = new XImaging.EncodeJpeg();
                }
                else
                {
                    format = new XImaging.EncodeTiff();
                }
                image.Clone( new RectangularArea( m_rectLeft, m_rectTop, m_rectRight, m_rectBottom ).GetAreaInPixels( image.HorizontalResolution, image.VerticalResolution ) ).Save( outputStream, format );
                // The stream is returned at its end position after Save, so callers must rewind it
                // before reading.
                return outputStream;
            }

            return null;
        }

        #endregion

        #region FieldCollection methods

        public string CategoryName
        {
            get
            {
                return m_Category;
            }
        }

        public string CategoryId
        {
            get
            {
                string categoryID = string.Empty;

                // The category ID is everything before the last dot, e.g. "a.b.c" gives "a.b". A
                // category with no dot gives an empty string.
                if( !string.IsNullOrEmpty( this.m_Category ) && this.m_Category.IndexOf( '.' ) >= 0 )
                {
                    // strip the last part
                    categoryID = this.m_Category.Substring( 0, this.m_Category.LastIndexOf( '.' ) );
                }

                return categoryID;
            }

        }

        public string SetName
        {
            get
            {
                return m_SetName;
            }
        }

        public int RowIndex
        {
            get
            {
                return m_RowIndex;
            }
            set
            {
                m_RowIndex = value;
            }
        }

        public int DefaultValueCount
        {
            get
            {
                return m_DefaultValues.Length;
            }
            set
            {
                // Zero or negative counts are ignored, so the default array always keeps at least
                // its current length.
                if( value > 0 )
                {
                    // Growing or shrinking follows Array.Resize, but the next line overwrites the
                    // contents anyway, so only the new length survives.
                    Array.Resize( ref m_DefaultValues, value );
                    // This replaces every entry with an empty string, so any default value set
                    // before this call is lost, not only the added slots. Example: defaults
                    // {"a","b"} resized to 3 become {"","",""}.
                    m_DefaultValues = ArrayList.Repeat( "", m_DefaultValues.Length ).ToArray();

                    m_DefaultValueCount = value;
                }
            }
        }

        /// <summary>
        /// Number of element in the value array
        /// also define the number of fields that have to be displayed for this index
        /// </summary>
        public int Count
        {
            get 
            {
                return m_Count;
            }
            set 
            {
                // The value list is only resized on a real change. A value of 0 empties the list,
                // which makes Value return null on read.
                if( m_Count != value )
                {
                    if( m_Value != null )
                    {
                        int numberOfValuesArrayEntries = m_Value.Count;
                        if( value > numberOfValuesArrayEntries )
                        {
                            // New slots start as null rather than a default, so callers wanting
                            // defaults must apply them afterwards.
                            m_Value.AddRange( ArrayList.Repeat( null, value - numberOfValuesArrayEntries ) );
                        }
                        else if( value < numberOfValuesArrayEntries )
                        {
                            // Shrinking drops the trailing values. Example: 5 values with Count
                            // set to 2 keeps indexes 0 and 1.
                            m_Value.RemoveRange( value, numberOfValuesArrayEntries - value );
                        }
                    }

                    m_Count = value;
                }
            }
        }

        public void UpdateChildrenCount( int count )
        {
            // This assertion only fires in debug builds. In release builds a non-set type simply
            // makes the call do nothing.
            System.Diagnostics.Debug.Assert( this.FieldType is FieldTypeSet, "Only FieldTypeSets can have a children count" );

            // children count has changed?
            if( this.FieldType is FieldTypeSet && count != this.Children.Count )
            {
                // get old children count
                int oldChildrenCount = this.Children.Count;
                
                if( count > oldChildrenCount )
                {
                    // insert children
                    for( int ii = oldChildrenCount; ii < count; ii++ )
                    {
                        // Each new child is inserted at the end of the current list, so existing
                        // children keep their positions.
                        this.Children.Insert( ii, 0 );
                    }
                }
                else if( count < oldChildrenCount )
                {
                    // remove children
                    for( int ii = count; ii < oldChildrenCount; ii++ )
                    {
                        // After each removal the later items shift left, so removing at count
                        // each time drops the tail from count onward.
                        this.Children.RemoveAt( count );
                    }
                }
            }
        }

        public void SetFieldCount( IPersistentStock persistentStock )
        {
            if( persistentStock != null )
            {
                using( new StockWriteLock( persistentStock ) )
                {
                    //FieldIndex:FieldName:count
                    persistentStock.Stock[AttrId + Name + ":count"] = m_Count;
                }
            }
        }

        /// <summary>
        /// If set, the user can change the count to more than 1.
        /// </summary>
        public bool CountIncreasible
        {
            get
            {
                // Raising the count needs the count to be unlocked, and then either no upper limit
                // or the count to be still below CountMax.
                return m_CountUnLocked && (m_CountUnlimited || m_Count < m_CountMax); }
        }

        /// <summary>
        /// If this is true, the user can change the count to less than 1.
        /// </summary>
        public bool CountDecreasible
        {
            get { return m_CountUnLocked && m_Count > 1; }
        }

        /// <summary>
        /// Loading the xml file the first time the value have to be set.
        /// </summary>
        public bool CountUnlimited
        {
            get { return m_CountUnlimited; }
            set { m_CountUnlimited = value; }
        }

        /// <summary>
        /// Loading the xml file the first time the value have to be set.
        /// </summary>
        public bool CountLocked
        {
            get { return !m_CountUnLocked; }
            set { m_CountUnLocked = !value; }
        }

        /// <summary>
        /// The maximum allowed different values given by the CountIncreasible property.
        /// </summary>
        public int CountMax
        {
            get
            {
                if( m_CountMax < m_Count )
                {
                    // CountMax is raised on read so that it is never below the current Count.
                    // Example: a max of 1 with Count 3 reads back as 3.
                    m_CountMax = Math.Max( m_CountMax, m_Count );
                }

                return m_CountMax;
            }
            set
            {
                m_CountMax = value;
            }
        }

        /// <summary>
        /// The plugin can save plugin specific data 
        /// in the field for the plugin
        /// </summary>
        public string PluginData
        {
            get { return m_PluginData; }
            set { m_PluginData = value; }
        }
        /// <summary>
        /// Describe the client where the field is used
        /// </summary>
        public string UserSystem
        {
            get { return m_UserSystem; }
            set { m_UserSystem = value; }
        }

        #endregion

        #region Helpers

        private bool IsEmpty( object value )
        {
            // For a pair, only its stored value decides emptiness, not its display text.
            if( value is IndexingPair )
            {
                value = ( value as IndexingPair ).Value;
            }
            if( value == null )
            {
                return true;
            }
            if( value.ToString() == String.Empty )
            {
                return true;
            }
            return false;
        }

        public bool IsEmptyMandatoryField( int index )
        {
            if( !this.Mandatory )
            {
                // not mandatory, not empty
                return false;
            }

            // Boolean fields always hold true or false, so they never count as an empty mandatory
            // field.
            if( this.m_FieldType.DataType == typeof( bool ) )
            {
                // bool data type is never empty
                return false;
            }

            // With "all", only the given slot is checked. With "one", the field counts as empty
            // only when every slot is empty, so the index is ignored.
            switch( MandatorySemantics )
            {
                case MandatorySemanticsEnum.all:
                    {
                        return IsEmpty( GetValue( index ) );
                    }
                case MandatorySemanticsEnum.one:
                    {
                        foreach( object val in Values )
                        {
                            if( !this.IsEmpty( val ) )
                            {
                                return false;
                            }
                        }
                        return true;
                    }
            }

            return false;
        }

        public void ChangeRowCount( int index, int toAdd )
        {
            for( int ii = 0; ii < Math.Abs( toAdd ); ii++ )
            {
                if( toAdd > 0 )
                {
                    // A new slot is inserted after index, and m_Count is changed directly here.
                    // Going through Count would resize m_Value a second time.
                    this.Values.Insert( index + 1, null );
                    m_Count++;

                    if( this.FieldType is FieldTypeSet )
                    {
                        this.Children.Insert( index + 1, index );
                    }
                    else if( index + 1 <= m_DefaultValues.Length )
                    {
                        ArrayList defaultValues = new ArrayList( m_DefaultValues );
                        defaultValues.Insert(index + 1, null );
                        m_DefaultValues = defaultValues.ToArray();
                    }
                }
                else
                {
                    // Removal repeats at the same index, so a toAdd of -2 removes the slot at
                    // index and then the one that moved into its place.
                    this.Values.RemoveAt( index );
                    m_Count--;

                    if( this.FieldType is FieldTypeSet )
                    {
                        this.Children.RemoveAt( index );
                    }
                    else if( index < m_DefaultValues.Length )
                    {
                        ArrayList defaultValues = new ArrayList( m_DefaultValues );
                        defaultValues.RemoveAt( index );
                        m_DefaultValues = defaultValues.ToArray();
                    }
                }
            }
        }

        public Field Clone()
        {
            // A memberwise copy shares m_Value, Children, m_DefaultValues and the field type with
            // the original, so the lines below must replace the per-instance lists.
            Field result = (Field)this.MemberwiseClone();
            result.Count = this.Count;
            // This gives the clone its own value list, so edits to its values do not reach the
            // original.
            result.UpdateValues( "" );

            // Setting the count allocates a fresh default array for the clone but fills it with
            // empty strings, so the clone does not carry over the original's default values.
            result.DefaultValueCount = this.DefaultValueCount;

            // This gives the clone its own rows of cloned children, so rows added to or removed
            // from the clone do not reach the original.
            result.Children = this.Children.Clone();

            return result;
        }

        #endregion
    }

    #region FieldList

    public class FieldList : IEnumerable
    {
        private ArrayList m_Fields;

        /// <summary>
        /// Create an empty indexing field list.
        /// </summary>
        public FieldList()
        {
            m_Fields = new ArrayList();
        }

        /// <summary>
        /// Create an indexing field list from a collection of proxies.
        /// </summary>
        /// <param name="c">The initial fields.</param>
        public FieldList( ICollection c )
        {
            m_Fields = new ArrayList( c );
        }

        internal void Add( FieldProxy proxy )
        {
            m_Fields.Add( proxy );
        }

        public void Clear()
        {
            m_Fields.Clear();
        }

        public object this[string name]
        {
            get
            {
                foreach( FieldProxy f in this )
                {
                    // The first proxy with a matching name wins. Setting a value for an unknown
                    // name is ignored, while reading one returns null.
                    if( f.Name == name )
                    {
                        return f;
                    }
                }

                return null;
            }
            set
            {
                foreach( FieldProxy f in this )
                {
                    if( f.Name == name )
                    {
                        f.Value = value;
                        return;
                    }
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_Fields.GetEnumerator();
        }
    }

    #endregion

    #region FieldOwner type

    /// <summary>
    /// Encapsulate the type of the field owner.
    /// </summary>
    [ConfigNodeValue]
    public class FieldOwner
    {
        public enum Type
        {
            Document,
            Batch,
        }

        static Hashtable m_strings = new Hashtable();

        [ConfigNodeValue]
        public readonly Type Owner;

        /// <summary>
        /// FieldOwner.
        /// </summary>
        static FieldOwner()
        {
            m_strings[Type.Document] = StringTable.GetString( "OwnertypeDocument" );
            m_strings[Type.Batch] = StringTable.GetString( "OwnertypeBatch" );
        }

        /// <summary>
        /// Create a new field owner.
        /// </summary>
        /// <param name="owner">The type of the owner for the field.</param>
        public FieldOwner( Type owner )
        {
            Owner = owner;
        }

        public override bool Equals( object obj )
        {
            // Equality compares the other object against the owner enum value itself, so a bare
            // FieldOwner.Type can match. The hash code is still per instance, which makes hash
            // lookups miss equal owners.
            return obj != null && obj.Equals( Owner );
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return m_strings[Owner].ToString();
        }
    }

    #endregion

    #region IndexingPair

	/// <summary>
	/// Encapsulate a pair of values for indexing that should not be interchanged.
	/// </summary>
	public class IndexingPair
	{
		public readonly object Value;
		public readonly object DisplayString;

		public IndexingPair( object value, object displaystring )
		{
            DisplayString = displaystring;
			Value = value;
		}

		public override string ToString()
		{
            return DisplayString.ToString();
		}

		public override bool Equals( object obj )
		{
			// A pair equals its raw value, and the hash matches by the value. Value must not be
			// null, or hashing throws.
			return obj != null && obj.Equals( Value );
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}
	}

	#endregion

    #region IndexingPairProxy

    /// <summary>
    /// Proxy for IndexPair used during serialisation
    /// to serialize only the non display value
    /// </summary>
    public class IndexingPairProxy : IndexingPair
    {
        public IndexingPairProxy( IndexingPair indexingPair ) : base( indexingPair.Value, indexingPair.DisplayString )
        {
        }

        public override string ToString()
        {
            // During serialization this proxy writes the stored value instead of the display
            // string.
            return Value.ToString();
        }
    }

    #endregion
}
