/*
 * Gives static access to the localized strings and objects in this assembly's resource set, named
 * after the assembly plus .Resources.Locale. The manager is built once in the static constructor,
 * and GetString returns null for an unknown key.
 */
using System.Resources;
using System.Reflection;


namespace DrabeTix.Runtime.Deployment
{
	internal class Resources
	{
		private static ResourceManager resourceManager;

		static Resources()
		{
      Assembly assembly = Assembly.GetExecutingAssembly();
			resourceManager = new ResourceManager(
				assembly.GetName().Name + ".Resources.Locale", 
				assembly);
		}

		public static string GetString(string resourceID)
		{
      return resourceManager.GetString(resourceID);
		}

    public static object GetObject(string resourceID)
    {
      return resourceManager.GetObject(resourceID);
    }

    public static ResourceManager ResourceManager
    {
      get
      {
        return resourceManager;
      }
    }
  }
}
