/*
 * Holds two remembered paths, one for projects and one for images, each starting as an empty
 * string.
 */
namespace DrabeTix.Runtime.Design
{
	public class DirectorySettings
	{
	
		private string lastProjectPath = string.Empty;

		public string LastProjectPath
		{
			get
			{ 
				return this.lastProjectPath; 
			}
			set
			{ 
				this.lastProjectPath = value; 
			}
		}

		private string lastImagePath = string.Empty;

		public string LastImagePath
		{
			get
			{ 
				return this.lastImagePath; 
			}
			set { 
				this.lastImagePath = value; 
			}
		}
	}
}
