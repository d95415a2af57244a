/*
 * A result that exposes a Cursor of lines, plus calls to show or hide the details.
 */
namespace DrabeTix.IdsKernel
{
	public interface IOcrDetails : IResultBase
	{
		#region Lines
		Cursor Lines {get;}
		#endregion
		
		#region showDetails
		void showDetails();
		#endregion
		
		#region hideDetails
		void hideDetails();
		#endregion
	}
}
