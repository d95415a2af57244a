/*
 * Empty class; its type anchors embedded bitmap resource lookups.
 */
namespace DrabeTix.Ide.Plugins
{
	class Dummy
	{
		public Dummy()
		{
		}
	}
}
