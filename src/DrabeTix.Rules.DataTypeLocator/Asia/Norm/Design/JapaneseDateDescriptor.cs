/*
 * Tells the design tools how to present the JapaneseDate action, which names this type in its
 * descriptor attribute: its editing control, label, category and missing image.
 */
namespace DrabeTix.Rules.DataTypeLocator.Asia.Norm.Design
{
    using System;
    using System.Drawing;

    public class JapaneseDateDescriptor
        : DrabeTix.Data.Xml.Norm.Design.INormActionDescriptor
    {
        public Type Designer
        {
            get
            {
                // Like the amount designer, this control holds only a group box and edits nothing.
                return typeof(JapaneseDateDesigner);
            }
        }

        public string Name
        {
            get
            {
                return "Japanese Date";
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
