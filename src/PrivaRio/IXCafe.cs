namespace AlraVia.Cafe
{
	#region Using Directives

	using System;
    using System.Resources;
    using System.Reflection;

	using AlraVia.Cafe.Icons;
	using AlraVia.Cafe.Options;

	#endregion
    
	/// <summary>
	/// Container class for the core application object managers. Also provides public access to string resources.
	/// </summary>
	/// <remarks>
	/// <para>The public managers/handlers include:</para>
	/// <list type="bullet">
	/// <item>IconManager - handles loading and storing icon resources, plus overlays</item>
	/// <item>OptionManager - handles Option registration and saving</item>
	/// <item>HelpManager - handles showing context-sensitive help</item>
	/// </list>
	/// </remarks>
	public sealed class IXCafe
	{
		#region Fields for IXCafe

		/// <summary>
		/// The prefix is not used by any member shown here.
		/// </summary>
		private const string messageIdPrefix = "01";
		
		private const string resourceFile = "AlraVia.Cafe.LocStrings";

		/// <summary>
		/// The lookup uses the current UI culture and falls back to the neutral
		/// "AlraVia.Cafe.LocStrings" resources in this assembly.
		/// </summary>
		private static readonly ResourceManager rm = 
			new ResourceManager(resourceFile, Assembly.GetExecutingAssembly());
		
		public static HelpManager HelpManager = new HelpManager();

		/// <summary>
		/// This stays null until someone assigns it; the class never creates an IconManager itself.
		/// </summary>
		public static IconManager IconManager = null;

		public static OptionManager OptionManager = new OptionManager();
		#endregion
        
		/// <summary>
		/// Disallow instances of this object.
		/// </summary>
		private IXCafe() {}

		#region Public Methods for IXCafe
		/// <summary>
		/// Method to access string resources.
		/// </summary>
		/// <param name="name">The message id.</param>
		/// <returns>The localized string resource.</returns>
		public static string GetString(String name)
		{
			// An unknown name returns null.
			return rm.GetString(name);
		}

		/// <summary>
		/// Calls ResourceManager.GetString and then calls string.Format with the read string and the given arguments.
		/// </summary>
		/// <param name="name">The message id.</param>
		/// <param name="args">An object array that contains zero or more objects to format.</param>
		/// <returns>The localized string resource formatted with the supplied arguments.</returns>
		public static string FormatString(string name, params object[] args)
		{
			// string.Format throws ArgumentNullException if the name is unknown, and
			// FormatException if the text has more placeholders than args.
			return string.Format(rm.GetString(name), args);
		}
		#endregion

		#region Public Properties for IXCafe
		/// <summary>
		/// The Resource Manager.
		/// </summary>
		public static ResourceManager ResourceManager
		{
			get { return rm; }
		}

		/// <summary>
		/// Property to avoid calling OptionManager.GetOption("DebugMode").Value
		/// </summary>
		public static bool DebugMode
		{
			get 
			{
				bool retVal = false;
				IOption option = OptionManager.GetOption("DebugMode");
				if ((option != null) && (option.Value != null))
					retVal = (bool)option.Value;

				return retVal;
			}
		}
		#endregion
	} // class IXCafe
}
