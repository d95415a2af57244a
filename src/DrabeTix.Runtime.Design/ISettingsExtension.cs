using System.Windows.Forms;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// A plug-in of the properties view (registered for "DrabeTix.Runtime.Design.ISettingsExtension"): for
	/// the objects it is responsible for it gives a named editor that the view shows in place of its
	/// property grid.
	/// </summary>
	public interface ISettingsExtension
	{
		bool IsResponsible(object selectedObject);

		string GetName(object selectedObject);

		UserControl GetControl(object selectedObject);
	}
}
