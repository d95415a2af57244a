// Stand-in for the Infragistics button (Infragistics.Win.Misc.UltraButton): a plain Windows Forms button.
namespace Infragistics.Win.Misc
{
	public class UltraButton : System.Windows.Forms.Button
	{
	}
}
