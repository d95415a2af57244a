/*
 * Contract for a save command: an availability check, the run itself and a UI update hook.
 */
namespace DrabeTix.Art.Design.Commands
{
	internal interface ISaveDocumentHandler
	{
		void	Run();
		bool	Available {get;}
		void	UpdateUI();
	}
}
