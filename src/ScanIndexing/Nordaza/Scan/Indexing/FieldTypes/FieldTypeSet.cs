/*
 * Describes a field type for sets, whose value is not edited directly: the data type is object,
 * the indexing control is an empty autoscrolling panel captioned "Set", reading a value always
 * yields an empty string, and updating or configuring does nothing.
 * TableKeyLookup.GetKeyFieldValues treats fields of this type as containers and reads the rows in
 * their Children instead of the set field itself.
 */
using System;
using System.Windows.Forms;

namespace Nordaza.Scan.Indexing.FieldTypes
{
    public class FieldTypeSet : FieldTypeAbstract
    {
        public FieldTypeSet()
        {
           
        }

        #region =========================[ CONST Values ] ============================================

        public override Type DataType
        {
            get { return typeof(object); }
        }

        protected virtual bool AutoCompleteSupported()
        {
            return false;
        }

        #endregion

        #region =======================[ Create / Configure Control ] ================================

        public override Control CreateIndexingControl(Object initialValue)
        {
            // The initial value is ignored and the control is built empty; anchoring to top, left
            // and right lets it stretch with the width of its parent.
            IndexingControl ctrl = new IndexingControl(null, null);
            ctrl.Text = "Set";
            ctrl.AutoScroll = true;
            ctrl.BorderStyle = BorderStyle.Fixed3D;
            ctrl.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            return ctrl;
        }

        public override object ReadIndexingValue(Control control)
        {
            return string.Empty;
        }


        public override void UpdateControl(System.Windows.Forms.Control control, object value)
        {
            
        }

        public override void Configure(Control parent)
        {
            return;
        }

        #endregion
      
        #region =========  [ Interface IFieldType ] ================================================================

        /// <summary>
        /// Gibt den Namen des "Index-Control" Typs zurück.
        /// </summary>
        public override string DisplayName
        {
            get { return "Set"; }
        }

        #endregion

    }
}
