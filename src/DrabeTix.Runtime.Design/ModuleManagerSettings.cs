/*
 * Holds the Visual Studio executable path; the Editor attribute makes property grids edit it
 * through VisualStudioFilePickerEditor.
 */
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.Win32;

namespace DrabeTix.Runtime.Design
{
	internal class ModuleManagerSettings
	{
		// Member fields
		private string visualStudioPath;

		// constructor
		public ModuleManagerSettings()
		{
		}

		[Editor(typeof(VisualStudioFilePickerEditor), typeof(UITypeEditor))]
		public string VisualStudioPath
		{
			get	{ return visualStudioPath; }
			set	{ visualStudioPath = value; }
		}
	}

}
