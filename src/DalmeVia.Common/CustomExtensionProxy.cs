/*
 * Declares an empty public class that holds no state and has only a parameterless constructor.
 */
namespace DalmeVia.Common
{
	public class CustomExtensionProxy
	{
		public CustomExtensionProxy()
		{
		}

	}
}
