/*
 * Holds form layout and colour settings for a document type and for a profile as bindable objects
 * that raise PropertyChanged, through SendPropertyChanged, when their colour and flag properties
 * are set. Each class creates its font and margin objects in its constructor, so these are
 * non-null on a new instance. Clone returns a separate instance with its own copies of the nested
 * objects. CopyFrom overwrites an existing instance in place, so anything already bound to it sees
 * the new values. DocumentTypeLayoutSettings also carries column and row counts and seven
 * per-element setting lists; ProfileLayoutSettings adds a page thumbnail switch and colours for
 * controls in OK and error states.
 */
using DrabeTix.Data.Xml.Schema.Design;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DalmeVia.Common
{
    /// <summary>
    /// Layout and colour settings for one document type, including the lists that describe
    /// individual form elements such as text, lines, images, buttons, columns, rows and lookup
    /// lists.
    /// </summary>
    public class DocumentTypeLayoutSettings : LayoutSettingsConstants, INotifyPropertyChanged
    {
        /// <summary>
        /// Listeners are notified only by the setters that call SendPropertyChanged; the
        /// auto-properties further down change silently.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event field is null while nobody is subscribed, so the check stops a
        /// NullReferenceException when a setter runs on an instance with no listeners. The method
        /// is public, so outside code can also raise a notification for a given property name.
        /// </summary>
        public void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool documentTypeSpecificLayout = true;
        /// <summary>
        /// The setter stores the value and raises PropertyChanged every time, even when the new
        /// value equals the old one, so a subscriber may get an event with no real change.
        /// </summary>
        public bool DocumentTypeSpecificLayout
        {
            get { return this.documentTypeSpecificLayout; }
            set
            {
                this.documentTypeSpecificLayout = value;
                SendPropertyChanged("DocumentTypeSpecificLayout");
            }
        }

        private bool documentTypeSpecificColors = true;
        public bool DocumentTypeSpecificColors
        {
            get { return this.documentTypeSpecificColors; }
            set
            {
                this.documentTypeSpecificColors = value;
                SendPropertyChanged("DocumentTypeSpecificColors");
            }
        }

        /// <summary>
        /// These three are plain auto-properties: swapping in a new FontSettings or FieldMargin
        /// raises no PropertyChanged, and nothing here stops them from being set to null, which
        /// would make Clone and CopyFrom throw.
        /// </summary>
        public FontSettings FieldNameFontSettings { get; set; }
        public FontSettings FieldControlFontSettings { get; set; }
        public FieldMargin FieldMargin { get; set; }
        /// <summary>
        /// Colours are kept as strings and stored exactly as assigned; no parsing or format check
        /// happens in this class.
        /// </summary>
        private string formBackcolor = "#FFFFCF9F";
        public string FormBackcolor
        {
            get { return this.formBackcolor; }
            set
            {
                this.formBackcolor = value;
                SendPropertyChanged("FormBackcolor");
            }
        }
        private string fieldForecolorSelected = "#FFFFFFFF";
        public string FieldForecolorSelected
        {
            get { return this.fieldForecolorSelected; }
            set
            {
                this.fieldForecolorSelected = value;
                SendPropertyChanged("FieldForecolorSelected");
            }
        }
        private string fieldBackcolorSelected = "#FFFF8000";
        public string FieldBackcolorSelected
        {
            get { return this.fieldBackcolorSelected; }
            set
            {
                this.fieldBackcolorSelected = value;
                SendPropertyChanged("FieldBackcolorSelected");
            }

        }
        private string fieldForecolorUnselected = "#FF000000";
        public string FieldForecolorUnselected
        {
            get { return this.fieldForecolorUnselected; }
            set
            {
                this.fieldForecolorUnselected = value;
                SendPropertyChanged("FieldForecolorUnselected");
            }

        }
        private string fieldBackcolorUnselected = "#FFFFCF9F";
        public string FieldBackcolorUnselected
        {
            get { return this.fieldBackcolorUnselected; }
            set
            {
                this.fieldBackcolorUnselected = value;
                SendPropertyChanged("FieldBackcolorUnselected");
            }
        }

        private bool fieldNameAboveControl = true;
        public bool FieldNameAboveControl
        {
            get { return this.fieldNameAboveControl; }
            set
            {
                this.fieldNameAboveControl = value;
                SendPropertyChanged("FieldNameAboveControl");
            }
        }
        /// <summary>
        /// ColumnCount starts at 2 and RowCount at 0. Neither raises PropertyChanged, so a bound
        /// view is not told when they change.
        /// </summary>
        public int ColumnCount { get; set; } = 2;
        public int RowCount { get; set; }

        /// <summary>
        /// Each list is created empty by the constructor. Clone and CopyFrom enumerate every list,
        /// so replacing one with null through its setter makes either method throw.
        /// </summary>
        public List<TextLayoutSettings> TextSettings { get; set; }

        public List<LineLayoutSettings> LineSettings { get; set; }

        public List<ImageLayoutSettings> ImageSettings { get; set; }

        public List<ButtonLayoutSettings> ButtonSettings { get; set; }

        public List<ColumnLayoutSettings> ColumnSettings { get; set; }

        public List<RowLayoutSettings> RowSettings { get; set; }
        public List<LookupListLayoutSettings> LookupListSettings { get; set; }


        /// <summary>
        /// Builds the nested objects and empty lists up front, so Clone and CopyFrom can add to the
        /// lists without creating them first.
        /// </summary>
        public DocumentTypeLayoutSettings()
        {
            this.FieldNameFontSettings = new FontSettings();
            this.FieldControlFontSettings = new FontSettings();
            this.FieldMargin = new FieldMargin();
            this.TextSettings = new List<TextLayoutSettings>();
            this.LineSettings = new List<LineLayoutSettings>();
            this.ButtonSettings = new List<ButtonLayoutSettings>();
            this.ColumnSettings = new List<ColumnLayoutSettings>();
            this.ImageSettings = new List<ImageLayoutSettings>();
            this.RowSettings = new List<RowLayoutSettings>();
            this.LookupListSettings = new List<LookupListLayoutSettings>();
        }

        /// <summary>
        /// Builds an independent copy: nested font and margin objects and every list item are
        /// cloned, so later edits to the copy do not reach this instance. For example, two
        /// TextSettings entries here give two new TextLayoutSettings objects in the clone's list,
        /// in the same order.
        /// </summary>
        public DocumentTypeLayoutSettings Clone()
        {
            // The fresh instance has no subscribers yet, so the setter calls below raise events
            // that no one receives.
            DocumentTypeLayoutSettings clone = new DocumentTypeLayoutSettings();
            // The constructor's own font and margin objects are replaced here by clones of this
            // instance's objects.
            clone.FieldNameFontSettings = this.FieldNameFontSettings.Clone();
            clone.FieldControlFontSettings = this.FieldControlFontSettings.Clone();
            clone.FieldMargin = this.FieldMargin.Clone();
            clone.DocumentTypeSpecificLayout = this.DocumentTypeSpecificLayout;
            clone.DocumentTypeSpecificColors = this.DocumentTypeSpecificColors;
            clone.FormBackcolor = this.FormBackcolor;
            clone.FieldBackcolorSelected = this.FieldBackcolorSelected;
            clone.FieldForecolorSelected = this.FieldForecolorSelected;
            clone.FieldBackcolorUnselected = this.FieldBackcolorUnselected;
            clone.FieldForecolorUnselected = this.FieldForecolorUnselected;
            clone.FieldNameAboveControl = this.FieldNameAboveControl;
            clone.ColumnCount = this.ColumnCount;
            clone.RowCount = this.RowCount;
            // Items are added to the empty lists made by the constructor, so an empty source list
            // gives an empty list in the clone.
            foreach (TextLayoutSettings t in this.TextSettings)
            {
                clone.TextSettings.Add(t.Clone() as TextLayoutSettings);
            }
            foreach (LineLayoutSettings t in this.LineSettings)
            {
                clone.LineSettings.Add(t.Clone() as LineLayoutSettings);
            }
            foreach (ImageLayoutSettings t in this.ImageSettings)
            {
                clone.ImageSettings.Add(t.Clone() as ImageLayoutSettings);
            }
            foreach (ButtonLayoutSettings t in this.ButtonSettings)
            {
                clone.ButtonSettings.Add(t.Clone() as ButtonLayoutSettings);
            }
            foreach (ColumnLayoutSettings t in this.ColumnSettings)
            {
                clone.ColumnSettings.Add(t.Clone() as ColumnLayoutSettings);
            }
            foreach (RowLayoutSettings t in this.RowSettings)
            {
                clone.RowSettings.Add(t.Clone() as RowLayoutSettings);
            }
            foreach (LookupListLayoutSettings t in this.LookupListSettings)
            {
                clone.LookupListSettings.Add(t.Clone() as LookupListLayoutSettings);
            }
            return clone;
        }
        /// <summary>
        /// Overwrites this instance in place from s rather than replacing it, so references to this
        /// object and to its nested objects held elsewhere stay valid. A null s throws on the first
        /// line, before anything has changed.
        /// </summary>
        public void CopyFrom(DocumentTypeLayoutSettings s)
        {
            // The existing font and margin objects are kept and filled from s, so anything bound
            // to them sees the new values.
            this.FieldNameFontSettings.CopyFrom(s.FieldNameFontSettings);
            this.FieldControlFontSettings.CopyFrom(s.FieldControlFontSettings);
            this.FieldMargin.CopyFrom(s.FieldMargin);
            // Each setter raises its own PropertyChanged, so subscribers get one notification per
            // property in this order. ColumnCount and RowCount raise none.
            this.DocumentTypeSpecificLayout = s.DocumentTypeSpecificLayout;
            this.DocumentTypeSpecificColors = s.DocumentTypeSpecificColors;
            this.FieldBackcolorSelected = s.FieldBackcolorSelected;
            this.FieldBackcolorUnselected = s.FieldBackcolorUnselected;
            this.FieldForecolorSelected = s.FieldForecolorSelected;
            this.FieldForecolorUnselected = s.FieldForecolorUnselected;
            this.FieldNameAboveControl = s.FieldNameAboveControl;
            this.ColumnCount = s.ColumnCount;
            this.RowCount = s.RowCount;
            this.FormBackcolor = s.FormBackcolor;
            // Each list is cleared, and then the same item objects held by s are added. After the
            // call, this instance and s share those items, so editing an item through one shows
            // through the other, unlike Clone.
            this.TextSettings.Clear();
            foreach (TextLayoutSettings t in s.TextSettings)
            {
                this.TextSettings.Add(t);
            }
            this.LineSettings.Clear();
            foreach (LineLayoutSettings t in s.LineSettings)
            {
                this.LineSettings.Add(t);
            }
            this.ImageSettings.Clear();
            foreach (ImageLayoutSettings t in s.ImageSettings)
            {
                this.ImageSettings.Add(t);
            }
            this.ButtonSettings.Clear();
            foreach (ButtonLayoutSettings t in s.ButtonSettings)
            {
                this.ButtonSettings.Add(t);
            }
            this.ColumnSettings.Clear();
            foreach (ColumnLayoutSettings t in s.ColumnSettings)
            {
                this.ColumnSettings.Add(t);
            }
            this.RowSettings.Clear();
            foreach (RowLayoutSettings t in s.RowSettings)
            {
                this.RowSettings.Add(t);
            }
            this.LookupListSettings.Clear();
            foreach (LookupListLayoutSettings t in s.LookupListSettings)
            {
                this.LookupListSettings.Add(t);
            }
        }
    }
    /// <summary>
    /// The whole object graph of this class is written by binary serialization, so the types of its
    /// nested objects must be serializable too.
    /// </summary>
    [Serializable]
    public class ProfileLayoutSettings : LayoutSettingsConstants, INotifyPropertyChanged
    {
        /// <summary>
        /// Keeps the event's subscribers out of serialization, so a deserialized instance starts
        /// with no listeners until they subscribe again.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// As in the document-type class, these auto-properties raise no PropertyChanged when
        /// replaced, and they are created by the constructor.
        /// </summary>
        public FontSettings FieldNameFontSettings { get; set; }
        public FontSettings FieldControlFontSettings { get; set; }
        public FieldMargin FieldMargin { get; set; }
        /// <summary>
        /// Starts true. Like the other flag and colour setters here, it raises PropertyChanged on
        /// every assignment.
        /// </summary>
        private bool pageThumbnails = true;
        public bool PageThumbnails
        {
            get { return this.pageThumbnails; }
            set
            {
                this.pageThumbnails = value;
                SendPropertyChanged("PageThumbnails");
            }
        }
        private string formBackcolor = "#FFFFCF9F";
        public string FormBackcolor
        {
            get { return this.formBackcolor; }
            set
            {
                this.formBackcolor = value;
                SendPropertyChanged("FormBackcolor");
            }
        }
        private string fieldForecolorSelected = "#FFFFFFFF";
        public string FieldForecolorSelected
        {
            get { return this.fieldForecolorSelected; }
            set
            {
                this.fieldForecolorSelected = value;
                SendPropertyChanged("FieldForecolorSelected");
            }
        }
        private string fieldBackcolorSelected = "#FFFF8000";
        public string FieldBackcolorSelected
        {
            get { return this.fieldBackcolorSelected; }
            set
            {
                this.fieldBackcolorSelected = value;
                SendPropertyChanged("FieldBackcolorSelected");
            }
        }
        private string fieldForecolorUnselected = "#FF000000";
        public string FieldForecolorUnselected
        {
            get { return this.fieldForecolorUnselected; }
            set
            {
                this.fieldForecolorUnselected = value;
                SendPropertyChanged("FieldForecolorUnselected");
            }
        }
        private string fieldBackcolorUnselected = "#FFFFCF9F";
        public string FieldBackcolorUnselected
        {
            get { return this.fieldBackcolorUnselected; }
            set
            {
                this.fieldBackcolorUnselected = value;
                SendPropertyChanged("FieldBackcolorUnselected");
            }
        }

        /// <summary>
        /// The four control colours, for OK and error states, exist only on the profile settings;
        /// the document-type settings have no counterparts.
        /// </summary>
        private string controlForecolorOK = "#FF000000";
        public string ControlForecolorOK
        {
            get { return this.controlForecolorOK; }
            set
            {
                this.controlForecolorOK = value;
                SendPropertyChanged("ControlForecolorOK");
            }
        }
        private string controlBackcolorOK = "#FFE8FFE8";
        public string ControlBackcolorOK
        {
            get { return this.controlBackcolorOK; }
            set
            {
                this.controlBackcolorOK = value;
                SendPropertyChanged("ControlBackcolorOK");
            }
        }
        private string controlForecolorError = "#FF000000";
        public string ControlForecolorError
        {
            get { return this.controlForecolorError; }
            set
            {
                this.controlForecolorError = value;
                SendPropertyChanged("ControlForecolorError");
            }
        }
        private string controlBackcolorError = "#FFFFEAED";
        public string ControlBackcolorError
        {
            get { return this.controlBackcolorError; }
            set
            {
                this.controlBackcolorError = value;
                SendPropertyChanged("ControlBackcolorError");
            }
        }
        private bool fieldNameAboveControl = true;
        public bool FieldNameAboveControl
        {
            get { return this.fieldNameAboveControl; }
            set
            {
                this.fieldNameAboveControl = value;
                SendPropertyChanged("FieldNameAboveControl");
            }
        }
        /// <summary>
        /// Creates only the font and margin objects; every other property keeps its field
        /// initializer default.
        /// </summary>
        public ProfileLayoutSettings()
        {
            this.FieldNameFontSettings = new FontSettings();
            this.FieldControlFontSettings = new FontSettings();
            this.FieldMargin = new FieldMargin();
        }
        /// <summary>
        /// Returns an independent copy: font and margin objects are cloned, and every flag and
        /// colour is copied through the setters of a new instance that has no subscribers yet.
        /// </summary>
        public ProfileLayoutSettings Clone()
        {
            ProfileLayoutSettings clone = new ProfileLayoutSettings();
            clone.FieldNameFontSettings = this.FieldNameFontSettings.Clone();
            clone.FieldControlFontSettings = this.FieldControlFontSettings.Clone();
            clone.FieldMargin = this.FieldMargin.Clone();
            clone.PageThumbnails = this.PageThumbnails;
            clone.FormBackcolor = this.FormBackcolor;
            clone.FieldBackcolorSelected = this.FieldBackcolorSelected;
            clone.FieldForecolorSelected = this.FieldForecolorSelected;
            clone.FieldBackcolorUnselected = this.FieldBackcolorUnselected;
            clone.FieldForecolorUnselected = this.FieldForecolorUnselected;
            clone.ControlBackcolorError = this.ControlBackcolorError;
            clone.ControlBackcolorOK = this.ControlBackcolorOK;
            clone.ControlForecolorError = this.ControlForecolorError;
            clone.ControlForecolorOK = this.ControlForecolorOK;
            clone.FieldNameAboveControl = this.FieldNameAboveControl;
            return clone;
        }
        /// <summary>
        /// Updates this instance in place, filling the existing font and margin objects from s and
        /// raising one PropertyChanged for each flag and colour. A null s throws before anything
        /// changes.
        /// </summary>
        public void CopyFrom(ProfileLayoutSettings s)
        {
            this.FieldNameFontSettings.CopyFrom(s.FieldNameFontSettings);
            this.FieldControlFontSettings.CopyFrom(s.FieldControlFontSettings);
            this.FieldMargin.CopyFrom(s.FieldMargin);
            this.PageThumbnails = s.PageThumbnails;
            this.FieldBackcolorSelected = s.FieldBackcolorSelected;
            this.FieldBackcolorUnselected = s.FieldBackcolorUnselected;
            this.FieldForecolorSelected = s.FieldForecolorSelected;
            this.FieldForecolorUnselected = s.FieldForecolorUnselected;
            this.FormBackcolor = s.FormBackcolor;
            this.ControlBackcolorError = s.ControlBackcolorError;
            this.ControlBackcolorOK = s.ControlBackcolorOK;
            this.ControlForecolorError = s.ControlForecolorError;
            this.ControlForecolorOK = s.ControlForecolorOK;
            this.FieldNameAboveControl = s.FieldNameAboveControl;
        }
    }
}
