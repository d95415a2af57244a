using System.Windows.Forms;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// A plug-in of the data viewer (registered for "DrabeTix.Runtime.Design.IResultViewerExtension"): for
	/// the fields it is responsible for it gives a control that the viewer shows when the mouse rests on
	/// the field.
	/// </summary>
	public interface IResultViewerExtension
	{
		bool IsResponsible(Field field);

		Control GetControl(Field field);
	}
}
