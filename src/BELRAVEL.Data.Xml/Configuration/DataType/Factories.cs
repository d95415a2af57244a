/*
 * Keeps a static table that maps an element name to a factory, and builds IDataType objects either
 * from an XML element or from a type name. Register adds the entries. Create(XmlElement) picks a
 * factory by the element's local name and otherwise falls back to the plain DataType wrapper.
 * Create(string) and both GetFactory overloads search the snapshot that Registered returns.
 */
using System;
using System.Xml;
using System.Collections;

using BELRAVEL.Exceptions;

namespace BELRAVEL.Data.Xml.Configuration.DataType
{
	using XmlElement = System.Xml.XmlElement;
	/// <summary>
	/// creates datatype instances, register custom datatypes
	/// </summary>
	public class Factories
	{
		/// <summary>
		/// Keyed by the id passed to Register, which Create(XmlElement) then matches against an
		/// element's LocalName; every caller shares this one table.
		/// </summary>
		private static Hashtable factories = new Hashtable();

		public static IDataType Create(XmlElement element)
		{
			if( element == null )
				return null;

			IFactory factory = factories[element.LocalName] as IFactory;
			if( factory == null )
				return new BELRAVEL.Data.Xml.Configuration.DataType.DataType(element);

			return factory.Create(element);
		}

		public static IDataType Create(string typeName)
		{
			IFactory factory = Factories.GetFactory(typeName);
			if( factory != null )
				return factory.Create();

			throw new ArgumentException(string.Format(ResourceString.Load(typeof(BELRAVEL.Data.Xml.Configuration.DataType.Factories), "Factories.InvalidType"), typeName), "typeName");
		}

		/// <summary>
		/// register a custom datatype
		/// </summary>
		/// <param name="type"></param>
		/// <param name="id"></param>
		/// <param name="defaultCaption"></param>
		/// <exception cref="ArgumentNullException">type</exception>
		/// <exception cref="ArgumentEmptyException">id</exception>
		/// <exception cref="InvalidTypeException"></exception>
		public static void Register(System.Type type, string id, string defaultCaption)
		{
			if( type == null )
				throw new ArgumentNullException("type");

			if( id.Length == 0 )
				throw new ArgumentEmptyException("id", id);

			// GetInterfaces also returns interfaces that come through base classes, so a subclass
			// of an existing data type passes this check.
			foreach( Type i in type.GetInterfaces() )
			{
				if( i == typeof(IDataType) )
				{
					IFactory factory = new Factory(type, defaultCaption);
					// Hashtable.Add throws ArgumentException when the id is already registered, so
					// each id keeps its first factory.
					factories.Add(id, factory);
					return;
				}
			}

			throw new InvalidTypeException(type, typeof(IDataType), "type");
		}

		public static IFactory[] Registered
		{
			get
			{
				ArrayList array = new ArrayList(factories.Count);
				foreach( DictionaryEntry entry in factories )
					array.Add(entry.Value);

				return (IFactory[])array.ToArray(typeof(IFactory));
			}
		}

		public static IFactory GetFactory(System.Type type)
		{
			foreach( IFactory dataTypeFactory in Registered )
			{
				if( dataTypeFactory.Type == type )
					return dataTypeFactory;
			}
			return null;
		}

		public static IFactory GetFactory(string typeName)
		{
			foreach( IFactory dataTypeFactory in Registered )
			{
				// Type.ToString() gives the namespace-qualified name, such as
				// "BELRAVEL.Data.Xml.Configuration.DataType.Proposal", and the search follows
				// Hashtable order rather than the order of registration.
				if( dataTypeFactory.Type.ToString() == typeName )
					return dataTypeFactory;
			}
			return null;
		}
	}

	/// <summary>
	/// creates a datatype
	/// </summary>
	public class Factory : IFactory
	{
		public Factory(System.Type type, string defaultCaption)
		{
			this.Type = type;
			this.defaultCaption = defaultCaption;
		}

		private readonly string defaultCaption;
		public System.Type Type { get; }

		public string DefaultCaption => defaultCaption;

		public IDataType Create()
		{
			return Create(null);
		}

		public IDataType Create(XmlElement element)
		{
			// NonPublic lets this reach internal constructors that take an XmlElement; with no
			// element the argument array is null and the parameterless constructor runs.
			return System.Activator.CreateInstance(
				Type,
				System.Reflection.BindingFlags.Instance |
				System.Reflection.BindingFlags.Public |
				System.Reflection.BindingFlags.NonPublic |
				System.Reflection.BindingFlags.FlattenHierarchy,
				null,
				element != null ? new object[] { element } : null,
				null,
				null) as IDataType;
		}
	}
}
