/*
 * A DataGridTextColumn that also carries a public DataType field for the column.
 */
#region Using directives

using System.Windows.Controls;
using DalmeVia.Common;

#endregion




namespace Lorvidex.Data
{
    public class DataGridDTextColumn : DataGridTextColumn
    {
        public DataType DataType;
    }
}
