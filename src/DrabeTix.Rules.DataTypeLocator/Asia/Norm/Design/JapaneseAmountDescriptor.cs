/*
 * Tells the design tools how to present the JapaneseAmount action, which names this type in its
 * descriptor attribute: its editing control, label and category, and no image.
 */
namespace DrabeTix.Rules.DataTypeLocator.Asia.Norm.Design
{
    using System;
    using System.Drawing;

    public class JapaneseAmountDescriptor
        : DrabeTix.Data.Xml.Norm.Design.INormActionDescriptor
    {
        public Type Designer
        {
            get
            {
                // This designer shows only a group box, since the action has no settings to edit.
                return typeof(JapaneseAmountDesigner);
            }
        }

        public string Name
        {
            get
            {
                return "Japanese Amount";
            }
        }

        public string Category
        {
            get
            {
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
