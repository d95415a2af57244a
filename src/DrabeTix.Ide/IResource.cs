/*
 * A resource identified by a settable name.
 */
namespace DrabeTix.Ide
{
	public interface IResource
	{
		 string Name { get;set; }
	}
}
