/*
 * Exposes the application icon and the document browser's tool bar images as static fields, each
 * read once from a resource embedded in this assembly. The initializers run in textual order when
 * the type is first initialized, so one missing resource makes every field unusable through a
 * TypeInitializationException.
 */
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

		// The tool bar images of the document browser.
		public static readonly Image Separator = Load("Separator");
		public static readonly Image SwitchView = Load("SwitchView");
		public static readonly Image Refresh = Load("Refresh");
		public static readonly Image Remove = Load("Remove");
		public static readonly Image Cut = Load("Cut");
		public static readonly Image Copy = Load("Copy");
		public static readonly Image Paste = Load("Paste");
		public static readonly Image Move = Load("Move");
		public static readonly Image RotatePageLeft = Load("RotatePageLeft");
		public static readonly Image RotatePageRight = Load("RotatePageRight");
		public static readonly Image Preview = Load("Preview");
		public static readonly Image Print = Load("Print");
		public static readonly Image BlackAndWhite = Load("BlackAndWhite");
		public static readonly Image ToBlack = Load("ToBlack");
		public static readonly Image ToBlackMore = Load("ToBlackMore");
		public static readonly Image ToWhite = Load("ToWhite");
		public static readonly Image ToWhiteMore = Load("ToWhiteMore");
		public static readonly Image StatusbarInfo = Load("StatusbarInfo");

		/// <summary>
		/// Builds the resource name from the prefix and a .png suffix, so "Refresh" is read from
		/// "Nordaza.Scan.App.Refresh.png"; an absent resource yields a null stream and the call
		/// fails.
		/// </summary>
		private static Image Load(string name)
		{
			// The stream stays open, since an Image made by FromStream needs its stream for as
			// long as the image lives.
			return Image.FromStream(typeof(Icons).Assembly.GetManifestResourceStream("Nordaza.Scan.App." + name + ".png"));
		}

	}

}
