using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for IFilenameGenerator.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true), Guid("C59BBC04-1EED-3E06-9D27-235BD017D6A2")]
	public interface IFilenameGenerator
	{
		/// <summary>
		/// - directory where the export should be stored
		/// </summary>
		string Directory {get;set;}

		/// <summary>
		/// - item number
		/// </summary>
		int ItemNumber {get;set;}

		/// <summary>
		/// - item number2
		/// </summary>
		int ItemNumber2 {get;set;}

		/// <summary>
		/// - extension
		/// </summary>
		string Extension {get;set;}

		/// <summary>
		/// - full filename like "directory\001.tif"
		/// </summary>
		string FileName {get;}

		/// <summary>
		/// File name pattern that the generator formats with the item number.
		/// </summary>
		string File
		{
			get;
			set;
		}
	}
}
