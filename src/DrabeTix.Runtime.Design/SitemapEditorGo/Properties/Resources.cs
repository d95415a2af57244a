using System.Drawing;

namespace DrabeTix.Runtime.Design.SitemapEditorGo.Properties
{
    /// <summary>
    /// The texts and state icons of the sitemap editor. The icons are drawn: a dot in the
    /// colour of the state, ringed when the component is under the mouse.
    /// </summary>
    internal static class Resources
    {
        internal const string Pipeline = "Pipeline";
        internal const string DeleteComponentQuestion = "Do you really want to delete the component '{0}'?";
        internal const string DeleteComponentHeading = "Delete component";
        internal const string DeletePipeQuestion = "Do you really want to delete the pipeline '{0}'?";
        internal const string DeletePipeHeading = "Delete pipeline";
        internal const string DeleteCommentQuestion = "Do you really want to delete the comment?";
        internal const string DeleteCommentHeading = "Delete comment";
        internal const string TypeCommentHere = "Type your comment here";

        internal static Bitmap status_ready { get { return Dot(Color.Gray, false); } }
        internal static Bitmap status_ready_selected { get { return Dot(Color.Gray, true); } }
        internal static Bitmap status_working { get { return Dot(Color.RoyalBlue, false); } }
        internal static Bitmap status_success { get { return Dot(Color.Green, false); } }
        internal static Bitmap status_error { get { return Dot(Color.Red, false); } }
        internal static Bitmap status_canceled { get { return Dot(Color.Orange, false); } }

        private static Bitmap Dot(Color color, bool ringed)
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush brush = new SolidBrush(color))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.FillEllipse(brush, 3, 3, 10, 10);
                if (ringed)
                    g.DrawEllipse(Pens.Gold, 1, 1, 14, 14);
            }
            return bitmap;
        }
    }
}
