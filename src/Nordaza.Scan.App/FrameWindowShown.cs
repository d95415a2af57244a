using System;

namespace Nordaza.Scan.App
{
	internal partial class FrameWindow
	{
		/// <summary>Once the frame is on screen, the top state gets the focus.</summary>
		private void FrameWindow_Shown(object sender, EventArgs e)
		{
			if (TopState != null)
			{
				TopState.Focus();
				TopState.OnNextControl();
			}
		}
	}
}
