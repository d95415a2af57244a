using System;

namespace BELRAVEL.Data.Mime
{
	/// <summary>
	/// Provides informations about a supported MIME type.
	/// </summary>
	public class MimeType : IMimeType
	{
		/// <summary>
		/// The array is stored as given, not copied, and may be null.
		/// </summary>
		readonly string[] extensions;

		/// <summary>
		/// Initializes a new instance of the MimeType class.
		/// </summary>
		/// <param name="name">Content-type name.</param>
		/// <param name="dialogFilter">Dialog filter for File Open or Save dialog.</param>
		/// <param name="extensions">Array of supported extensions.</param>
		public MimeType(String name, String dialogFilter, String[] extensions)
		{
			Name = name;
			DialogFilter = dialogFilter;
			this.extensions = extensions;
		}

		/// <summary>
		/// Gets content-type name (e. g. 'application/pdf').
		/// </summary>
		public String Name { get; }

		/// <summary>
		/// Gets dialog filter for File Open or Save dialog.
		/// </summary>
		public String DialogFilter { get; }

		/// <summary>
		/// Gets extensions for supported content-type.
		/// </summary>
		public String[] Extensions
		{
			get
			{
				return extensions;
			}
		}

		/// <summary>
		/// Gets the default extension.
		/// </summary>
		public String DefaultExtension
		{
			get
			{
				// Null is returned both when extensions were never given and when the array is
				// empty.
				if (Extensions == null || Extensions.Length == 0)
					return null;
				// The first listed extension is the default, e.g. ".tif" for { ".tif", ".tiff" }.
				return Extensions[0];
			}
		}

		/// <summary>
		/// Checks if file is of this content-type.
		/// </summary>
		/// <param name="fileName">Filename to check MIME type.</param>
		/// <returns>true if the recognized content-type of the file equals this content-type.</returns>
		public bool HasFileContentType(string fileName)
		{
			// This re-reads and re-recognises the whole file on every call; a missing file throws
			// FileNotFoundException instead of returning false.
			return this.Equals(MimeDatabase.Find(fileName));
		}

		/// <summary>
		/// Returns a String that represents the current instance.
		/// </summary>
		/// <returns>A String that represents the current instance.</returns>
		public override String ToString()
		{
			String filter = String.Empty;
			String extension = String.Empty;
			if (Extensions != null)
				foreach(String s in Extensions)
					extension += s + ";";
			// The doubled braces print literal braces, e.g. "image/tiff: Filter={...}
			// Extensions={.tif;.tiff;}" with a trailing semicolon.
			return String.Format("{0}: Filter={{{1}}} Extensions={{{2}}}", Name, DialogFilter != null ? DialogFilter : filter, extension);
		}

		/// <summary>
		/// Checks if content-types are similar.
		/// </summary>
		/// <param name="type">Content type to check.</param>
		/// <returns>True if content-types are equal.</returns>
		public bool Equals(IMimeType type)
		{
			if (type == null)
				return false;
			// Equality compares only Name, case-sensitively; filter and extensions are ignored, so
			// fresh instances from the recognition getters still compare equal.
			return this.Name.Equals(type.Name);
		}

		/// <summary>
		/// Standard <see cref="IMimeType" /> for 'application/belravel' (BELRAVEL-Documents).
		/// </summary>
		public static readonly IMimeType BELRAVEL = new MimeType(
			"application/belravel",
			ResourceString.Load("BELRAVEL.Data.Provider.Mime", "Mime.Description.BELRAVEL") + " (*.belravel)|*.belravel",
			new String[] { ".belravel" }
		);
	}
}
