/*
 * Gives static access to localized strings in the LocStrings resource embedded in the executing
 * assembly; FormatString fills a resource pattern's placeholders via String.Format.
 */
namespace AlraVia.Customization.UserManagement{
	using System;
	using System.Reflection;
	using System.Resources;
	internal class IXUserManagement{
		private const string messageIdPrefix = "05";
		private const string resourceFile = "AlraVia.Customization.UserManagement.LocStrings";
		private static readonly ResourceManager rm = new ResourceManager(resourceFile, Assembly.GetExecutingAssembly());

		public IXUserManagement()
		{
		}
		public static string GetString(string name){
			return rm.GetString(name);
		}
		/// <summary>
		/// ResourceManager.GetString returns null for a name missing from the resource set, and
		/// String.Format then throws ArgumentNullException.
		/// </summary>
		public static string FormatString(string name, params object[] args){
			return String.Format(rm.GetString(name),args);
		}
		public static ResourceManager ResourceManager{
			get{
				return rm;
			}
		}


	}
}
