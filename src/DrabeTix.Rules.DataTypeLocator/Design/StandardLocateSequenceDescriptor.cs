/*
 * Presents the standard locate sequence to the design tools with a fixed label, no category and no
 * image.
 */
namespace DrabeTix.Rules.DataTypeLocator.Design
{
    using System;
    using System.Drawing;

    public class StandardLocateSequenceDescriptor
        : DrabeTix.Data.Xml.Norm.Design.INormActionDescriptor
    {
        public Type Designer
        {
            get
            {
                // This designer accepts any NormAction and shows only a read-only text box, so
                // nothing is edited through it.
                return typeof(StandardLocateSequenceDesigner);
            }
        }

        public string Name
        {
            get
            {
                return "Locate Sequence";
            }
        }

        public string Category
        {
            get
            {
                return null;
            }
        }

        public Image Image
        {
            get
            {
                return null;
            }
        }
    }
}
