using AlraVia.Cafe.Views;
using AlraVia.Cafe.Actions;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// Class used to configure the behavior of the CafeMainForm
	/// </summary>
	public class CafeMainFormSettings
	{
		/// <summary>
		/// These defaults apply unless a caller changes the fields before the main window reads
		/// them; each flag independently enables one docking behaviour.
		/// </summary>
		public bool	hasRestoreDockingConfigurationAction = true;		// specifies if the container has an additional "Restore Docking Configuration" action 
		public bool allowFloating = true;									// specifies if the MainForm window supports floating windows.
		public bool allowRedocking = true;								// specifies if the MainForm window supports Redocking
		public bool allowTabbed = true;									// specifies if the MainForm window supports attaching windows(s) as a tabbed document
		public Crownwood.DotNetMagic.Common.VisualStyle visualStyle = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005; // visual style for the Cafe Window
	}
}
