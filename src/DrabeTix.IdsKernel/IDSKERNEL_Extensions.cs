using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DrabeTix.IdsKernel
{
    /**
     * This descriptor is used in class Project Params
     *
     * -> to display and let the user edit a CLine
     */
    [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
    internal class LineParamDescriptor : ParamDescriptor
    {
        /// <summary>
        /// Base ParamDescriptor holds pParam as m_innerParam; every member below casts it to ILine,
        /// so pParam must implement ILine.
        /// </summary>
        public LineParamDescriptor(IParam pParam, Attribute[] attributes) : base(pParam, attributes) { }

        /**
        * returns the type of the property
        */
        public override Type PropertyType
        {
            // The grid edits the line as a pair of points, start then end; GetValue and SetValue
            // must use this same tuple type.
            get { return typeof(Tuple<Point, Point>); }
        }

        /**
        * returns the line value
        */
        public override object GetValue(Object component)
        {
            // A non-ILine parameter makes the "as" cast yield null, so this throws
            // NullReferenceException rather than returning null.
            return (m_innerParam as ILine).Value;
        }

        /**
        * sets the line value to the given value
        */
        public override void SetValue(Object component, Object value)
        {
            // A value of any other type, or null, is ignored silently and leaves the line
            // unchanged instead of throwing.
            var val = value as Tuple<Point, Point>;
            if (val != null) (m_innerParam as ILine).Value = val;
        }
    }

    /**
     * This descriptor is used in class Project Params
     *
     * -> to display and let the user edit a CPoint
     */
    [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
    internal class PointParamDescriptor : ParamDescriptor
    {
        /// <summary>
        /// The wrapped parameter must implement IPoint; GetValue relies on that cast.
        /// </summary>
        public PointParamDescriptor(IParam pParam, Attribute[] attributes) : base(pParam, attributes) { }

        /**
        * returns the type of the property
        */
        public override Type PropertyType
        {
            // PointF, not Point, so fractional coordinates reach the grid unchanged.
            get { return typeof(PointF); }
        }

        /**
        * returns the point value
        */
        public override object GetValue(Object component)
        {
            // No SetValue override here, so writes go to the base ParamDescriptor behaviour.
            return (m_innerParam as IPoint).Value;
        }
    }

    /**
     * This descriptor is used in class Project Params
     *
     * -> to display and let the user edit a CColor
     */
    [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
    internal class ColorParamDescriptor : ParamDescriptor
    {
        /// <summary>
        /// The wrapped parameter must implement IColor; GetValue relies on that cast.
        /// </summary>
        public ColorParamDescriptor(IParam pParam, Attribute[] attributes) : base(pParam, attributes) { }

        /**
        * returns the type of the property
        */
        public override Type PropertyType
        {
            get { return typeof(Color); }
        }

        /**
        * returns the color value
        */
        public override object GetValue(Object component)
        {
            // No SetValue override here, so edits go through the base ParamDescriptor.
            return (m_innerParam as IColor).Value;
        }
    }

    /**
     * This descriptor is used in class Project Params
     *
     * -> to display and let the user edit a CFile
     */
    [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
    internal class FileParamDescriptor : ParamDescriptor
    {
        public FileParamDescriptor(IParam pParam, Attribute[] attributes) : base(pParam, attributes) { }

        /**
         * Returns a collection of custom attributes for the property.
         * (Categories, file name dialog)
         */
        public override AttributeCollection Attributes
        {
            get
            {
                // Read-only file params keep the base attributes, so no file dialog editor is
                // offered for them.
                if (IsReadOnly)
                    return base.Attributes;
                // Groups the property under its parent's name; Parent must be non-null, or this
                // throws.
                var cat = new CategoryAttribute(m_innerParam.Parent.Name);
                // Attaching FileNameEditor makes the grid show a browse button that opens a
                // file-open dialog.
                var edi = new EditorAttribute(typeof(FileNameEditor), typeof(UITypeEditor));
                var attrs = new Attribute[2];
                attrs[0] = cat;
                attrs[1] = edi;
                // This collection replaces the base attributes rather than extending them, so only
                // the category and editor remain.
                return new AttributeCollection(attrs);
            }
        }
    }

    /**
     * This descriptor is used in class Project Params
     *
     * -> to display and let the user edit a directory
     */
    [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
    internal class DirParamDescriptor : ParamDescriptor
    {
        public DirParamDescriptor(IParam pParam, Attribute[] attributes) : base(pParam, attributes) { }

        /**
        * Returns a collection of custom attributes for the property.
        * (Categories, folder name dialog)
        */
        public override AttributeCollection Attributes
        {
            get
            {
                // Read-only folder params keep the base attributes, so no folder browser is
                // attached.
                if (IsReadOnly)
                    return base.Attributes;
                // Groups by parent name like the file descriptor; Parent must be non-null.
                var cat = new CategoryAttribute(m_innerParam.Parent.Name);
                // FolderNameEditor shows a folder browser instead of a file dialog.
                var edi = new EditorAttribute(typeof(FolderNameEditor), typeof(UITypeEditor));
                var attrs = new Attribute[2];
                attrs[0] = cat;
                attrs[1] = edi;
                return new AttributeCollection(attrs);
            }
        }
    }

    /**
     * This descriptor is used in class Project Handler
     *
     * -> to display and let the user configure
     * the node references of a source item
     */
    [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
    internal class NodeDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The node shown; the property is named after it.
        /// </summary>
        protected INode m_innerNode;

        public NodeDescriptor(INode pNode, Attribute[] attributes) : base(pNode.Name, attributes) { m_innerNode = pNode; }

        /**
         * Returns a collection of custom attributes for the property.
         * (Categories, Expandable Object Type Converter)
         */
        public override AttributeCollection Attributes
        {
            get
            {
                // All node entries share one fixed "Children" category, unlike param descriptors,
                // which group by parent name.
                var cat = new CategoryAttribute("Children");
                // ExpandableObjectConverter lets the grid expand the node so its own properties
                // appear as sub-items.
                var typ = new TypeConverterAttribute(typeof(ExpandableObjectConverter));
                var attrs = new Attribute[2];
                attrs[0] = cat;
                attrs[1] = typ;
                return new AttributeCollection(attrs);
            }
        }

        /**
         * Gets the type of the component this property is bound to.
         */
        public override Type ComponentType => m_innerNode.GetType();

        /**
         * Gets a value indicating whether this property is read-only.
         */
        public override bool IsReadOnly => m_innerNode.Readonly;

        /**
         * Gets the type of the property.
         */
        public override Type PropertyType => m_innerNode.GetType();

        /**
         * Gets the name of the member.
         */
        public override string DisplayName => m_innerNode.Name;

        /**
         * Gets a description of the member.
         */
        public override string Description => "";

        /**
         * Gets the type converter for this object.
         */
        public override TypeConverter Converter => TypeDescriptor.GetConverter(m_innerNode, true);

        /**
        * Indicates whether resetting the value is supported.
        */
        public override bool CanResetValue(object component)
        {
            // False keeps the grid from offering Reset; ResetValue below does nothing.
            return false;
        }

        /**
         * Resets the value for this component.
         */
        public override void ResetValue(object component) { }

        /**
        * returns an empty value
        */
        public override object GetValue(object component)
        {
            // An empty string keeps the grid's value cell blank while the node is shown as an
            // expandable entry.
            return "";
        }

        /**
         * setting the source item values is not yet provided
         */
        public override void SetValue(object component, object value) { }

        /**
         * Indicates whether the value of this component should be
         * persisted.
         */
        public override bool ShouldSerializeValue(object component)
        {
            // False keeps node entries from showing in bold as changed or being written out by
            // designer serialization.
            return false;
        }
    }
}
