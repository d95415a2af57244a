/*
 * Presents StandardLocateNormSequence to the design tools; unlike the Asian descriptors its label
 * comes from resources and it has no category.
 */
namespace DrabeTix.Rules.DataTypeLocator.Design
{
    using System;
    using System.Drawing;

    public class StandardLocateNormSequenceDescriptor
        : DrabeTix.Data.Xml.Norm.Design.INormActionDescriptor
    {
        public Type Designer
        {
            get
            {
                // The designer copies Pattern into its text box when Settings is assigned and
                // writes it back on every text change.
                return typeof(StandardLocateNormSequenceDesigner);
            }
        }

        public string Name
        {
            get
            {
                return Resources.StandardNormLocateSequenceName;
            }
        }

        public string Category
        {
            get
            {
                // Null category, unlike the OcrNorm actions.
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
