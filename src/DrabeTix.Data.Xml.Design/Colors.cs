using System.Drawing;

// Written from its caller (BELRAVELFieldConnector, whose fields are drawn in this schema until
// its host sets its own): the default colours of the fields drawn on a page image.
namespace DrabeTix.Data.Xml.Design
{
    public static class Colors
    {
        public static readonly IColorSchema DefaultColorSchema = new DefaultSchema();

        private class DefaultSchema : IColorSchema
        {
            public Color ActiveFieldOnImage { get { return SystemColors.Highlight; } }
            public Color InactiveFieldOnImage { get { return Color.Yellow; } }
            public Color ActiveFieldBorderOnImage { get { return SystemColors.Highlight; } }
            public Color InactiveFieldBorderOnImage { get { return Color.Orange; } }
            public int AlphaForFieldsOnImage { get { return 80; } }
        }
    }
}
