using System;

namespace DrabeTix.Runtime.Design.Guidance
{
	/// <summary>
	/// Marks a guidance package class; the guidance manager creates each class so marked in the
	/// assemblies of the program's folder.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class PackageDescriptionAttribute : Attribute
	{
		public PackageDescriptionAttribute(string name, string extensionPoint, string package, string author)
		{
			Name = name;
			ExtensionPoint = extensionPoint;
			Package = package;
			Author = author;
		}

		public string Name { get; private set; }
		public string ExtensionPoint { get; private set; }
		public string Package { get; private set; }
		public string Author { get; private set; }
	}
}
