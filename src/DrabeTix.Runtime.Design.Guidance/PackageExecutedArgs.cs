/*
 * Event data carrying a package name in a public field, which the parameterless constructor leaves
 * null.
 */
using System;

namespace DrabeTix.Runtime.Design.Guidance
{
	public class PackageExecutedArgs : EventArgs
	{
		public string PackageName;

		public PackageExecutedArgs()
		{			
		}
	}
}
