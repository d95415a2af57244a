// Stand-in for the shared types of the Infragistics Windows Forms controls.
namespace Infragistics.Win
{
	public enum DefaultableBoolean
	{
		Default,
		True,
		False
	}

	public class Appearance
	{
		public object Image { get; set; }

		public System.Drawing.Color ForeColor { get; set; }
	}
}

namespace Infragistics
{
	/// <summary>
	/// The root namespace of the control library, which the explorer bar's users import.
	/// </summary>
	internal static class Library
	{
		internal const string Name = "Infragistics";
	}
}
