/*
 * Drives a tree node for a plain field schema item, supplying only its icon and its bitmap;
 * everything else comes from SchemaItemController.
 */
using System.Windows.Forms;
using DrabeTix.Data.Xml.Schema.Design.Resources;

namespace DrabeTix.Data.Xml.Schema.Design
{
    public class FieldTypeController : SchemaItemController
    {
        public FieldTypeController(IMainController mainController)
            : base(mainController)
        { }

        public FieldTypeController(IMainController mainController, SchemaItem schemaItem)
            : base(mainController, schemaItem)
        {
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                // Loaded once, then served from the inherited icon field.
                if (this.icon == null)
                {
                    this.icon = Locale.FieldTypeControllerIcon;
                }
                return this.icon;
            }
        }
        public override object GetBitmap()
        {
            return Locale.textNormalBitmap;
        }
    }
}
