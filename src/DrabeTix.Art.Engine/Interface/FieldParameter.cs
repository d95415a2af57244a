/*
 * Describes one field by its name and its FieldSetting, which starts as a fresh instance.
 * ColumnParameter adds nothing to the base. TableParameter also carries a list of column
 * parameters, which starts empty.
 */
using System.Collections.Generic;

namespace DrabeTix.Art.Engine.Interface
{
    public class FieldParameter
    {
        private string fieldName;
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        private FieldSetting fieldSetting = new FieldSetting();
        public FieldSetting FieldSetting
        {
            get { return fieldSetting; }
            set { fieldSetting = value; }
        }
    }

    public class ColumnParameter : FieldParameter
    {

    }

    public class TableParameter : FieldParameter
    {
        private List<ColumnParameter> columnParameters = new List<ColumnParameter>();
        public List<ColumnParameter> ColumnParameters
        {
            get { return columnParameters; }
            set { columnParameters = value; }
        }
    }
}
