/*
 * Declares a menu object built from separators, items and submenus; items carry a uint id, a text
 * given as a string or a uint, and an IQueryHint, and Count reports the entries as an unsigned
 * number.
 */
namespace DrabeTix.IdsKernel
{
	public interface IMenu : IObject
	{
		#region addSeparator
		void addSeparator();
		#endregion
		
		#region add
		void add(uint id, string Text, IQueryHint Hint);
		#endregion
		
		#region add
		/// <summary>
		/// Overload of add that takes the text as a uint instead of a string.
		/// </summary>
		void add(uint id, uint Text, IQueryHint Hint);
		#endregion
		
		#region addMenu
		void addMenu(IMenu Menu, uint IDText);
		#endregion
		
		#region addMenu
		void addMenu(IMenu Menu, string Text);
		#endregion
		
		#region insert
		void insertByPos(uint id, uint idText, int Index, IQueryHint Hint);
		#endregion
		
		#region insert
		void insertById(uint id, uint idText, int NextId, IQueryHint Hint);
		#endregion
		
		#region insertFront
		void insertFront(uint id, uint idText, IQueryHint Hint);
		#endregion
		
		#region Count
		uint Count {get;}
		#endregion
	}
}
