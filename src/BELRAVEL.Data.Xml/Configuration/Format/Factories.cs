/*
 * Keeps a static registry of format factories, keyed by an id that lookups by element match
 * against the XML local name. Register fills the registry, and Create(XmlElement) picks a factory
 * by the element's name, falling back to a plain Format. The lookups by type scan the registered
 * factories in the hashtable's unordered sequence.
 */
using System;
using System.Collections;
using BELRAVEL.Exceptions;

namespace BELRAVEL.Data.Xml.Configuration.Format
{

	/// <summary>
	/// A pool of format factory classes
	/// </summary>
	public class Factories
	{
		//
		// Private Static Variables
		//

		private static Hashtable factories = new Hashtable();

		//
		// Static Methods
		//

		public static IFormat Create(System.Xml.XmlElement element)
		{
			if( element == null ) return null;

			IFactory factory = factories[element.LocalName] as IFactory;

			// An element with no registered factory is still wrapped, as a plain Format.
			if( factory == null ) return new Format(element);

			return factory.Create(element);
		}

		public static IFormat Create(string typeName)
		{
			IFactory factory = GetFactory(typeName);

			if( factory != null ) return factory.Create();

			throw new ArgumentException(string.Format(BELRAVEL.ResourceString.Load(typeof(Factories),"Factories.InvalidType"),typeName), "typeName");
		}

		public static void Register(Type type, string id, string defaultCaption)
		{
			if( type == null ) throw new ArgumentNullException("type");
			if( id.Length == 0 ) throw new ArgumentEmptyException("id",id);

			// GetInterfaces includes inherited interfaces, so a subclass of Format qualifies.
			foreach( Type t in type.GetInterfaces() )
			{
				if( t == typeof(IFormat) )
				{
					IFactory factory = new Factory(type,defaultCaption);
					// Hashtable.Add throws ArgumentException if the id is already registered.
					factories.Add(id,factory);
					return;
				}
			}

			throw new InvalidTypeException(type,typeof(IFormat),"type");
		}

		public static IFactory[] Registered
		{
			get
			{
				ArrayList array = new ArrayList(factories.Count);

				foreach( DictionaryEntry entry in factories )
				{
					array.Add(entry.Value);
				}

				return (IFactory[]) array.ToArray(typeof(IFactory));
			}
		}

		public static IFactory GetFactory(Type type)
		{
			IFactory[] factories = Factories.Registered;

			foreach( IFactory fact in factories )
			{
				if( fact.Type == type )
				{
					return fact;
				}
			}

			return null;
		}

		public static IFactory GetFactory(string typeName)
		{
			IFactory[] factories = Factories.Registered;

			foreach( IFactory fact in factories )
			{
				// Type.ToString gives the namespace-qualified name, such as
				// BELRAVEL.Data.Xml.Configuration.Format.Composite, so typeName must be written
				// that way.
				if( fact.Type.ToString() == typeName )
				{
					return fact;
				}
			}

			return null;
		}
	}
}
