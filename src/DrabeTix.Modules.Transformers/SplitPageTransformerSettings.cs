/*
 * Holds the settings for splitting pages into documents. It has a cut mode, a page count, and
 * lists of document-type and field bindings. Each setting class raises PropertyChanged only when a
 * value really changes. Changes inside a bound SchemaProxy are passed up as a change of the
 * property that holds it. Changes in the lists are passed up as changes of the whole settings
 * object. Copy updates the existing proxies in place, so their change handlers stay attached.
 * Clone builds new items from cloned proxies.
 */
using System;
using DrabeTix.Data.Xml.Schema.Design;
using DrabeTix.Collections;
using System.ComponentModel;

namespace DrabeTix.Modules.Transformers
{
    public class PageTransformerSettings : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Defaults to DocTypeChanged; PagesPerDocument defaults to 1.
        /// </summary>
        private CutModes cutMode = CutModes.DocTypeChanged;
        public CutModes CutMode
        {
            get { return cutMode; }
            set
            {
                if (value != cutMode)
                {
                    cutMode = value;
                    NotifyPropertyChanged("CutMode");
                }
            }
        }

        /// <summary>
        /// The constructor hooks the Changed event of this first list instance. A list set later
        /// through the setter is stored, but the constructor's hook is not added to it.
        /// </summary>
        private NotifyList<TypeItem> types = new NotifyList<TypeItem>();
        public NotifyList<TypeItem> Types
        {
            get { return types; }
            set { types = value; }
        }

        private NotifyList<FieldItem> fields = new NotifyList<FieldItem>();
        public NotifyList<FieldItem> Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        private int pagesPerDocument = 1;
        public int PagesPerDocument
        {
            get { return pagesPerDocument; }
            set
            {
                if (value != pagesPerDocument)
                {
                    pagesPerDocument = value;
                    NotifyPropertyChanged("PagesPerDocument");
                }
            }
        }

        public enum CutModes
        {
            ByField,
            ByType,
            ByNofPages,
            DocTypeChanged,
        }

        public PageTransformerSettings()
        {
            // Each list change is raised again as PropertyChanged, using the PropertyName the list
            // reports.
            types.Changed += lists_Changed;
            fields.Changed += fields_Changed;
        }

        /// <summary>
        /// Wraps the document type path in a new SchemaProxy. The new TypeItem hooks that proxy's
        /// change event.
        /// </summary>
        public void AddTypeItem(string docType, bool combineSameTypes, string pageType)
        {
            SchemaProxy sp = new SchemaProxy() { Path = docType };
            types.Add(new TypeItem(sp, combineSameTypes, pageType));
        }

        void lists_Changed(object sender, ListChangedEventArgs<TypeItem> e)
        {
            NotifyPropertyChanged(e.PropertyName);
        }

        void fields_Changed(object sender, ListChangedEventArgs<FieldItem> e)
        {
            NotifyPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Checks for subscribers first, so raising the event with no listeners does nothing.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }

        }
      
    }


    public class TypeItem: ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// A new item combines items of the same type unless told otherwise.
        /// </summary>
        private bool combineSameTypes = true;

        private string pageType = "";

        private SchemaProxy bindedDocType = new SchemaProxy();

        public TypeItem() 
        {
            bindedDocType.Changed += new SchemaProxyChangedEventHandler(bindedDocType_Changed);
        }

        /// <summary>
        /// A null proxy is stored as it is, with no handler attached.
        /// </summary>
        public TypeItem(SchemaProxy bindedDocType, bool combineSameTypes, string pageType)
        {
            this.bindedDocType = bindedDocType;
            if (this.bindedDocType != null)
            {
                this.bindedDocType.Changed += new SchemaProxyChangedEventHandler(bindedDocType_Changed);
            }

            this.combineSameTypes = combineSameTypes;
            this.pageType = pageType;
        }

        void bindedDocType_Changed(object sender, SchemaProxyChangedEventArgs e)
        {
            NotifyPropertyChanged("BindedDocType");
        }

        public SchemaProxy BindedDocType
        {
            get { return bindedDocType; }
            set
            {
                // A different proxy is accepted even when its path is the same. The same proxy
                // whose path has changed also counts as a change. The handler is not moved to the
                // new proxy.
                if (value != bindedDocType || value.Path != bindedDocType.Path)
                {
                    bindedDocType = value;
                    NotifyPropertyChanged("BindedDocType");
                }
            }
        }

        public bool CombineSameType
        {
            get { return combineSameTypes; }
            set
            {
                if (value != combineSameTypes)
                {
                    combineSameTypes = value;
                    NotifyPropertyChanged("CombineSameType");
                }
            }
        }

        public string PageType
        {
            get { return pageType; }
            set
            {
                if (value != pageType)
                {
                    pageType = value;
                    NotifyPropertyChanged("PageType");
                }
            }
        }

        /// <summary>
        /// Throws if the given item has no DataSchema, or if its DataSchema differs from this
        /// item's. Values are copied into the existing proxy instead of replacing it, so its
        /// Changed handler keeps working. Because the setters are used, each real change raises its
        /// own notification. Returns this item so calls can be chained.
        /// </summary>
        public TypeItem Copy(TypeItem item)
        {
            if (item.BindedDocType.DataSchema == null) { throw new Exception("DataSchema not set in given item"); }
            if (bindedDocType.DataSchema != item.BindedDocType.DataSchema) { throw new Exception("DataSchema not equal"); }

            CombineSameType = item.CombineSameType;
            PageType = item.PageType;
            bindedDocType.Path = item.BindedDocType.Path;
            bindedDocType.RequestRemoveMessage = item.BindedDocType.RequestRemoveMessage;
            bindedDocType.RequestRemoveMode = item.BindedDocType.RequestRemoveMode;

            return this;
        }


        #region ICloneable Members

        /// <summary>
        /// The new item gets a cloned proxy and hooks its own handler to it. Subscribers to this
        /// item's PropertyChanged are not carried over.
        /// </summary>
        public object Clone()
        {
            return new TypeItem(
               (SchemaProxy)bindedDocType.Clone(),
               combineSameTypes,
               pageType);

        }

        #endregion
        
        #region INotifayPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }

        }

        #endregion
    }

    public class FieldItem: ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Both proxies are hooked in the default constructor, so a change to either one is raised
        /// as its own property name.
        /// </summary>
        private SchemaProxy bindedField = new SchemaProxy();
        private SchemaProxy bindedDocType = new SchemaProxy();

        public FieldItem() 
        {
            bindedField.Changed += new SchemaProxyChangedEventHandler(bindedField_Changed);
            bindedDocType.Changed += new SchemaProxyChangedEventHandler(bindedDocType_Changed);
        }

        public FieldItem(SchemaProxy bindedField, SchemaProxy bindedDocType)
        {
            this.bindedField = bindedField;
            this.bindedDocType = bindedDocType;

             
            if (this.bindedField != null)
            {
                this.bindedField.Changed += new SchemaProxyChangedEventHandler(bindedField_Changed);
            }
            if (this.bindedDocType != null)
            {
                this.bindedDocType.Changed += new SchemaProxyChangedEventHandler(bindedDocType_Changed);
            }
         }


        void bindedDocType_Changed(object sender, SchemaProxyChangedEventArgs e)
        {
            NotifyPropertyChanged("BindedDocType");
        }

        void bindedField_Changed(object sender, SchemaProxyChangedEventArgs e)
        {
            NotifyPropertyChanged("BindedField");
        }

        /// <summary>
        /// Unlike the other setters, this one raises no notification, and it does not move the
        /// change handler to the new proxy.
        /// </summary>
        public SchemaProxy BindedField
        {
            get { return bindedField; }
            set { bindedField = value; }
        }


        public SchemaProxy BindedDocType
        {
            get { return bindedDocType; }
            set { bindedDocType = value; }
        }

        /// <summary>
        /// Throws only when both of the given item's proxies lack a DataSchema, or when the
        /// document type schemas differ. Paths and remove settings are copied into this item's
        /// existing proxies. Their Changed events can then produce BindedDocType and BindedField
        /// notifications.
        /// </summary>
        public void Copy(FieldItem item)
        {
            if (item.BindedDocType.DataSchema == null && item.BindedField.DataSchema == null) { throw new Exception("DataSchema not set in given item"); }
            if (bindedDocType.DataSchema != item.BindedDocType.DataSchema) { throw new Exception("DataSchema not equal"); }

            bindedDocType.Path = item.BindedDocType.Path;
            bindedDocType.RequestRemoveMessage = item.BindedDocType.RequestRemoveMessage;
            bindedDocType.RequestRemoveMode = item.BindedDocType.RequestRemoveMode;
            bindedField.Path = item.BindedField.Path;
            bindedField.RequestRemoveMessage = item.BindedField.RequestRemoveMessage;
            bindedField.RequestRemoveMode = item.BindedField.RequestRemoveMode;
        }
        #region ICloneable Members

        /// <summary>
        /// Clones both proxies. The constructor then hooks this new item's handlers to the clones,
        /// so the original and the copy do not share change events.
        /// </summary>
        public object Clone()
        {
            return new FieldItem(
                (SchemaProxy)bindedField.Clone(),
                (SchemaProxy)bindedDocType.Clone());

        }

        #endregion


        #region INotifayPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }

        }

        #endregion
    }
}
