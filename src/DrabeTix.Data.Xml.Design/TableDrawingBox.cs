using System.Drawing;
using System.Windows.Forms;
using BELRAVEL.Imaging;

// Written from its caller (BELRAVELFieldConnector, which gives a table field one drawing box):
// draws the zone of each cell of the table's rows as a field box does.
namespace DrabeTix.Data.Xml.Design
{
    class TableDrawingBox : DrawingBox
    {
        private BELRAVEL.BELRAVELControl belravelControl;
        private FieldBindingProxy field;

        public TableDrawingBox(BELRAVEL.BELRAVELControl belravelControl, FieldBindingProxy field)
        {
            this.belravelControl = belravelControl;
            this.field = field;
        }

        public override void OnPaint(ImageControl control, Graphics paintGraphics, PaintEventArgs e, IDocumentDataSource dataSource, IColorSchema colors)
        {
            foreach (TableRowBindingProxy row in field.TableProxy.Rows)
            {
                foreach (FieldBindingProxy cell in row.CellProxies)
                {
                    FieldDrawingBox box = new FieldDrawingBox(cell);
                    box.Zone = cell.Zone;
                    box.ImageIndex = cell.ImageIndex;
                    box.OnPaint(control, paintGraphics, e, dataSource, colors);
                }
            }
        }
    }
}
