/*
 * Tells the design tools how to present the AsianDate action, which names this type in its
 * descriptor attribute: the control that edits it, its label and category, and that it has no
 * image.
 */
namespace DrabeTix.Rules.DataTypeLocator.Asia.Norm.Design
{
    using System;
    using System.Drawing;

    public class AsianDateDescriptor
        : DrabeTix.Data.Xml.Norm.Design.INormActionDescriptor
    {
        public Type Designer
        {
            get
            {
                return typeof(AsianDateDesigner);
            }
        }

        public string Name
        {
            get
            {
                return "Asian Date";
            }
        }

        public string Category
        {
            get
            {
                // Same category string as the Japanese descriptors, so the three Asian actions are
                // grouped together.
                return "OcrNorm";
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
