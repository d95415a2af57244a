/*
 * Contract for a panel with a fixed key, an editable name, and visibility, enabled and open state.
 */
namespace DrabeTix.Ide.ExplorerBar
{
	public interface IPanel
	{
		string Key { get; }
		string Name { get; set; }
		bool Visible { get; set; }
		bool Enabled { get; set; }
		bool Opened { get; set; }
		void Open();
		void Close();
		void Disable();
		void Enable();
	}
}
