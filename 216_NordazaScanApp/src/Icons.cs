using System.Drawing;
using System.Reflection;


namespace Nordaza.Scan.App {
	/// <summary>
	/// Collection of SIDD icons
	/// </summary>
	public class Icons {

		/// <summary>
		/// Loaded once, from the embedded resource, when the class is first used.
		/// </summary>
		public static readonly Icon App =
			new Icon(typeof(Icons).Assembly.GetManifestResourceStream("Nordaza.Scan.App.App.ico"));

	}

}
