/*
 * Builds instances of one format type by reflection and carries that type's default caption.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Globalization;

namespace BELRAVEL.Data.Xml.Configuration.Format
{
	using XmlElement = System.Xml.XmlElement;
	public class Factory : IFactory
	{
		//
		// Private Variables
		//

		private readonly string defaultCaption;
		private readonly Type type;

		//
		// Constructors
		//

		public Factory(Type type, string defaultCaption)
		{
			this.type = type;
			this.defaultCaption = defaultCaption;
		}

		//
		// Properties
		//

		public Type Type
		{
			get
			{
				return type;
			}
		}

		public string DefaultCaption
		{
			get
			{
				return defaultCaption;
			}
		}

		//
		// Methods
		//

		public IFormat Create()
		{
			return Create(null);
		}

		public IFormat Create(XmlElement element)
		{
			// NonPublic is included so internal constructors are reachable. A null element passes
			// no arguments and selects the parameterless constructor; otherwise the constructor
			// taking one XmlElement is used. A result that is not an IFormat comes back null.
			return Activator.CreateInstance(Type,BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy,null,element == null ? null : new object[]{element},CultureInfo.CurrentCulture,null) as IFormat;
		}
	}
}
