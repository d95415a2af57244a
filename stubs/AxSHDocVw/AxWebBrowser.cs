// Stand-in for AxSHDocVw.AxWebBrowser, the ActiveX wrapper of the system web browser. A browser
// engine is not rebuilt: the control keeps the address it was sent to and shows it as text.
namespace AxSHDocVw
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class AxWebBrowser : Control, ISupportInitialize
    {
        private string locationUrl = string.Empty;

        /// <summary>The saved ActiveX state; kept and handed back unchanged.</summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>The address of the last navigation.</summary>
        public string LocationURL { get { return locationUrl; } }

        public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
        {
            locationUrl = url;
            Text = url;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, locationUrl, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
