/*
 * Pairs a file path with a name, both settable, the name initially taken from the path.
 */
using System;

namespace DrabeTix.Runtime.Design
{
	public class FileResource : IResource
	{
		#region Members

		private System.String name = "";
		private System.String file = "";
	
		#endregion
		public FileResource(System.String file)
		{
			this.file = file;
			// For "data/logo.png" the name becomes "logo".
			this.name = System.IO.Path.GetFileNameWithoutExtension(file);
		}
		#region Properties

		public System.String Name 
		{
			get{return name;}
			set{name = value;}
		}
				
		public System.String File 
		{
			get{return file;}
			set{file = value;}
		}

		#endregion
	}
}
