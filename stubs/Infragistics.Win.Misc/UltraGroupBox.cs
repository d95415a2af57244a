// Stand-in for the Infragistics group box (Infragistics.Win.Misc.UltraGroupBox): a plain Windows Forms group box.
namespace Infragistics.Win.Misc
{
	public class UltraGroupBox : System.Windows.Forms.GroupBox
	{
	}
}
