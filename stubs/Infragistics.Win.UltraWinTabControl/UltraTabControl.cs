// Stand-in for the Infragistics tab control: a Windows Forms tab control. The image viewer (099)
// imports its namespace.
namespace Infragistics.Win.UltraWinTabControl
{
	public class UltraTabControl : System.Windows.Forms.TabControl
	{
	}
}
