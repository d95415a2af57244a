using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Input;
using BELRAVEL;
using Microsoft.Practices.Unity;

namespace Lorvidex.Services
{

    /// <summary>
    /// Contains the parameters that define the arrangement of the fields view
    /// </summary>
    public class FieldViewLayout : INotifyPropertyChanged
    {

        /// <summary>
        /// /////////////////////////////////////////////
        /// Basic layout properties
        /// /////////////////////////////////////////////
        /// </summary>
        #region basic layout
        
        ///<summary>
        ///The name of the resource in the resource dictionary of ResourceCabinet 
        ///which contains the layout description.
        ///</summary>
        public string ResourceKey { get; set; }

        /// <summary>
        /// Name of this layout.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description of this layout.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Name of image to represent this layout in the user interface.
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// if true, fields are displayed when applying this layout
        /// </summary>
        private bool fieldsVisible;
        public bool FieldsVisible
        {
            get
            {
                return fieldsVisible;
            }
            set
            {
                // A plain field that raises no change notice.
                fieldsVisible = value;
            }
        }

        /// <summary>
        /// if true, tables are displayed when applying this layout
        /// </summary>
        public bool TablesVisible { get; set; }

        /// <summary>
        /// if true, the fields toolbar is displayed below the fields (not to the right)
        /// </summary>
        public bool ToolbarBelowFieldsVisible { get; set; }

        /// <summary>
        /// Number of columns to use for the fields view by default.
        /// </summary>
        public int DefaultFieldColumns { get; set; }

        /// <summary>
        /// Keyboard shortcut for this layout
        /// </summary>
        public Key KeyboardShortcut { get; set; }

        /// <summary>
        /// Returns the keyboard shortcut as a string
        /// </summary>
        public string KeyboardShortcutString
        {
            get
            {
                // The enum member name, so Key.F6 gives "F6".
                return KeyboardShortcut.ToString();
            }
        }

        /// <summary>
        /// Number of columns to use for the fields view. This value is stored in the
        /// IC application config.
        /// </summary>
        public int FieldColumns
        {
            get
            {
                // Each layout saves under its own key, ResourceKey plus a suffix, so "Layout2"
                // stores its column count as "Layout2Columns". DefaultFieldColumns is returned
                // while nothing is stored.
                return RootService.Instance.Resolve<ApplicationConfiguration>().GetValue(ResourceKey + "Columns", DefaultFieldColumns);
            }
            set
            {
                RootService.Instance.Resolve<ApplicationConfiguration>().SetValue(ResourceKey + "Columns", value);
            }
        }

        /// <summary>
        /// Returns a list of integers for ther minimum and maximum number of columns
        /// that can be selected. Used for the list in the settings window
        /// </summary>
        public List<int> ColumnCounts
        {
            get
            {
                List<int> l = new List<int>();
                // Both bounds are inclusive: Min 1 and Max 6 give 1 to 6, six entries. If Max is
                // below Min the list is empty. A new list is built on every read.
                for (int i = MinFieldColumns; i <= MaxFieldColumns; i++)
                {
                    l.Add(i);
                }
                return l;
            }
        }

        /// <summary>
        /// Minimum number of columns
        /// </summary>
        public int MinFieldColumns { get; set; }

        /// <summary>
        /// Maximum number of columns
        /// </summary>
        public int MaxFieldColumns { get; set; }

        /// <summary>
        /// The default size of the field window
        /// </summary>
        public GridLength DefaultFieldsWindowSize { get; set; }

        /// <summary>
        /// The current size of the fields window
        /// </summary>
        public GridLength FieldsWindowSize
        {
            get
            {
                // Pane sizes are saved per layout like the column count. The constructor's star
                // default applies until a size is stored.
                return RootService.Instance.Resolve<ApplicationConfiguration>().GetValue(ResourceKey + "FieldsWindowSize", DefaultFieldsWindowSize);
            }
            set
            {
                RootService.Instance.Resolve<ApplicationConfiguration>().SetValue(ResourceKey + "FieldsWindowSize", value);
            }
        }

        /// <summary>
        /// The default size of the BELRAVEL window
        /// </summary>
        public GridLength DefaultBelravelWindowSize { get; set; }

        /// <summary>
        /// The size of the BELRAVEL window
        /// </summary>
        public GridLength BelravelWindowSize
        {
            get
            {
                return RootService.Instance.Resolve<ApplicationConfiguration>().GetValue(ResourceKey + "BelravelWindowSize", DefaultBelravelWindowSize);
            }
            set
            {
                RootService.Instance.Resolve<ApplicationConfiguration>().SetValue(ResourceKey + "BelravelWindowSize", value);
            }
        }

        /// <summary>
        /// The default size of the snippet window
        /// </summary>
        public GridLength DefaultSnippetWindowSize { get; set; }

        /// <summary>
        /// The size of the snippet window
        /// </summary>
        public GridLength SnippetWindowSize
        {
            get
            {
                return RootService.Instance.Resolve<ApplicationConfiguration>().GetValue(ResourceKey + "SnippetWindowSize", DefaultSnippetWindowSize);
            }
            set
            {
                RootService.Instance.Resolve<ApplicationConfiguration>().SetValue(ResourceKey + "SnippetWindowSize", value);
            }
        }

        /// <summary>
        /// The default size of the inner fields window
        /// </summary>
        public GridLength DefaultInnerFieldsWindowSize { get; set; }

        /// <summary>
        /// The size of the inner fields window
        /// </summary>
        public GridLength InnerFieldsWindowSize
        {
            get
            {
                return RootService.Instance.Resolve<ApplicationConfiguration>().GetValue(ResourceKey + "InnerFieldsWindowSize", DefaultInnerFieldsWindowSize);
            }
            set
            {
                RootService.Instance.Resolve<ApplicationConfiguration>().SetValue(ResourceKey + "InnerFieldsWindowSize", value);
            }
        }

        /// <summary>
        /// The default fit style for the tif / pdf view
        /// </summary>
        public FitStyle DefaultFitStyle { get; set; }

        /// <summary>
        /// The current fit style
        /// </summary>
        public FitStyle FitStyle
        {
            get
            {
                return RootService.Instance.Resolve<ApplicationConfiguration>().GetValue(ResourceKey + "FitStyle", DefaultFitStyle);
            }
            set
            {
                RootService.Instance.Resolve<ApplicationConfiguration>().SetValue(ResourceKey + "FitStyle", value);
            }
        }

        /// <summary>
        /// The current zoom factor. The value is not set as default as it is dependent
        /// on the available window space.
        /// </summary>
        public float ZoomFactor
        {
            get
            {
                // There is no default property, so this returns 0 until a zoom factor has been
                // stored for this layout.
                return RootService.Instance.Resolve<ApplicationConfiguration>().GetValue(ResourceKey + "ZoomFactor", 0.0f);
            }
            set
            {
                RootService.Instance.Resolve<ApplicationConfiguration>().SetValue(ResourceKey + "ZoomFactor", value);
            }
        }
        #endregion

        #region above/infront 
        public string FieldLabelDisplay
        {
            get
            {
                return RootService.Instance.Resolve<ApplicationConfiguration>().GetValue(ResourceKey + "LabelPositionAbove", Lorvidex.Data.Properties.Resources.Above);
            }
            set
            {
                // The stored text is the display string itself. The setter raises no change notice
                // for FieldLabelDisplay and only recalculates the grid values below.
                RootService.Instance.Resolve<ApplicationConfiguration>().SetValue(ResourceKey + "LabelPositionAbove", value);
                UpdateLabelPositions();
            }
        }

        public  void UpdateLabelPositions()
        {
            // Any value other than the current Above text selects the in-front arrangement. That
            // includes InFront and any stored string no longer in the list.
            if (FieldLabelDisplay == Lorvidex.Data.Properties.Resources.Above)
            {
                OnLabelAbove();
            }
            else
            {
                OnLabelInFront();
            }
        }

        /// <summary>
        /// List of possible positions
        /// </summary>
        public List<string> FieldLabelDisplays
        {
            get
            {
                // Above comes first and is also the value returned when nothing is stored.
                return new List<string> { Lorvidex.Data.Properties.Resources.Above, Lorvidex.Data.Properties.Resources.InFront };
            }
        }

        ///Layout Properties for LabelAbove and LabelInFront:
        #region properties

        public int LabelRow { get; private set; }

        public int LabelColumn { get; private set; }

        public int ImageRow { get; private set; }

        public int ImageColumn { get; private set; }

        public int TextBoxRow { get; private set; }

        public int TextBoxColumn { get; private set; }

        public GridLength Column0Width { get; private set; }
        public GridLength Column1Width { get; private set; }
        public GridLength Column2Width { get; private set; }

        public int SubinfoSpan { get; private set; }

        #endregion

        /// <summary>
        /// Two rows: the label sits in row 0 above the text box in row 1, both in column 1, with
        /// the image left of the text box in column 0. Column 2 gets zero width and SubinfoSpan is
        /// 1.
        /// </summary>
        private void OnLabelAbove()
        {
            Column0Width = new GridLength(1, GridUnitType.Auto);
            Column1Width = new GridLength(1, GridUnitType.Star);
            Column2Width = new GridLength(0);

            LabelRow = 0;
            LabelColumn = 1;

            ImageRow = 1;
            ImageColumn = 0;

            TextBoxRow = 1;
            TextBoxColumn = 1;

            SubinfoSpan = 1;

            // The setters are private and raise nothing, so bindings only see the new values
            // through this call after every assignment.
            UpdateLabelProperties();
        }

        /// <summary>
        /// One row: image in column 0, label in column 1 sized to its content, and the text box in
        /// column 2 taking the remaining width. SubinfoSpan is 2 here.
        /// </summary>
        private void OnLabelInFront()
        {
            Column0Width = new GridLength(1, GridUnitType.Auto);
            Column1Width = new GridLength(1, GridUnitType.Auto);
            Column2Width = new GridLength(1, GridUnitType.Star);

            LabelRow = 0;
            LabelColumn = 1;

            ImageRow = 0;
            ImageColumn = 0;

            TextBoxRow = 0;
            TextBoxColumn = 2;

            SubinfoSpan = 2;

            UpdateLabelProperties();
        }

        /// <summary>
        /// The names are plain strings and must match the property names exactly, or bound views
        /// keep the old grid values.
        /// </summary>
        private void UpdateLabelProperties()
        {
            UpdateProperty("Column0Width");
            UpdateProperty("Column1Width");
            UpdateProperty("Column2Width");
            UpdateProperty("LabelRow");
            UpdateProperty("LabelColumn");
            UpdateProperty("ImageRow");
            UpdateProperty("ImageColumn");
            UpdateProperty("TextBoxRow");
            UpdateProperty("TextBoxColumn");
            UpdateProperty("SubinfoSpan");
        }
        #endregion

        /// <summary>
        /// Returns the Name.
        /// </summary>
        /// <returns>Name</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public FieldViewLayout()
        {
            // Object initializers run after this constructor, so values set there, as in
            // LayoutService, replace these defaults.
            FieldsVisible = true;
            TablesVisible = true;
            ToolbarBelowFieldsVisible = true;
            DefaultFieldColumns = 1;
            DefaultFieldsWindowSize = new GridLength(1, GridUnitType.Star);
            DefaultBelravelWindowSize = new GridLength(1, GridUnitType.Star);
            DefaultSnippetWindowSize = new GridLength(1, GridUnitType.Star);
            DefaultInnerFieldsWindowSize = new GridLength(6, GridUnitType.Star);
            DefaultFitStyle = FitStyle.FitToWidthStyle;
            // The grid values start in the label-above arrangement whatever label position is
            // stored, and UpdateLabelPositions applies the stored one. No handlers can be attached
            // yet, so nothing is notified here.
            OnLabelAbove();
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Event is thrown when properties changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void UpdateProperty(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
