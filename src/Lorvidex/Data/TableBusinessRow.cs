// TableBusinessRow and TableBusinessCell stand in no folder; written from their callers (Cells, the
// schema item's path walk, the field's known types): a row of a table field over a row of the pool's
// table, with its cells, and a cell of such a row.
namespace Lorvidex.Data
{
    using DalmeVia.Common;
    using DrabeTix.Data.Xml;
    using Microsoft.Practices.Unity;
    using Field = DrabeTix.Data.Xml.Field;

    public class TableBusinessRow : XmlBusinessField
    {
        public TableBusinessRow(IUnityContainer services, BusinessDocument parent, BusinessField tableField, TableRow model)
            : base(services, parent, tableField, model, null)
        {
            Cells = new Cells(this);
        }

        public Cells Cells { get; private set; }
    }

    public class TableBusinessCell : XmlBusinessField
    {
        public TableBusinessCell(IUnityContainer services, BusinessDocument parent, TableBusinessRow row, Field model, OutputField outputField)
            : base(services, parent, row, model, outputField)
        {
        }
    }
}
