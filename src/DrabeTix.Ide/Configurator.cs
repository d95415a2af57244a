/*
 * Applies an XML configuration element to an object by reflection, one public property per child
 * element. Configure walks the element's child elements and hands each to SetParameter, which
 * finds a writable property by name and either converts a value attribute to the property's type
 * or builds a nested object. Nested objects are built by CreateObjectFromXml, which calls back
 * into SetParameter for their own children, so configuration recurses to any depth. Any lookup,
 * conversion or creation failure throws and stops the remaining children from being applied.
 */
using System;
using System.Collections;
using System.Xml;
using System.Reflection;
using static System.Environment;

namespace DrabeTix.Ide
{
  /// <summary>
  /// Holds the configuration element given at construction; a null element makes Configure do
  /// nothing.
  /// </summary>
  public class Configurator : IConfigurator
  {
    XmlElement configElement = null;

    // Supported tags
    private const string NAME_ATTR  = "name";
    private const string VALUE_ATTR = "value"; 
    private const string PARAM_TAG  = "param";
    private const string TYPE_ATTR  = "type";

    public Configurator(XmlElement element)
    {
      configElement = element;
    }

    /// <summary>
    /// Only element children count; text, comments and whitespace nodes between them are skipped.
    /// Children are applied in document order, so a later element naming the same property
    /// overwrites an earlier one.
    /// </summary>
    public void Configure(object target)
    {
      if (configElement == null)
      {
        return;
      }

      foreach ( XmlNode confNode in configElement.ChildNodes)
      {
        if (confNode.NodeType == XmlNodeType.Element)
        {
          XmlElement element = (XmlElement)confNode;
          SetParameter(element, target);
        }
      }
    }

    /// <summary>
    /// Sets one property of target from one element. Both &lt;param name="Width" value="10"/&gt;
    /// and &lt;Width value="10"/&gt; address the property Width. Property names match without
    /// regard to case.
    /// </summary>
    private void SetParameter(XmlElement element, object target)
    {
      string name = element.GetAttribute(NAME_ATTR);
      
      // The name attribute is used only on param elements; any other element is named by its own
      // tag, as is a param with an empty name.
      if ( element.LocalName != PARAM_TAG || name == null || name.Length == 0)
      {
        name = element.LocalName;
      }

      // Get Type
      // Check if target is a type
      Type objType= target is Type ? (Type)target : target.GetType();
      Type paraType = null;

      // Get write targets
      PropertyInfo pi	= null;
      MethodInfo mi	= null;

      // search for property in target class 
      pi  = objType.GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);
      
      // A missing or read-only property is fatal for the whole Configure call, not just for this
      // element.
      if (pi == null || !pi.CanWrite )
      {
        throw new Exception( string.Format("Plugin configuration failed. Cannot find Property '{0}' to set object on '{1}'", name, target.ToString()) );
      }
    
      paraType = pi.PropertyType;

			// A present value attribute, even an empty one, selects simple conversion; without it
			// the element describes an object to construct.
			if (element.GetAttributeNode (VALUE_ATTR) != null) 
      { 
				string val = element.GetAttribute (VALUE_ATTR);

				Hashtable escapeChars = new Hashtable ();
				
        // Collects every special-folder path and environment variable into one table keyed by
        // name. A SecurityException while reading them aborts this parameter.
        try {	
          // get special folders
          foreach (string folder in Enum.GetNames (typeof(SpecialFolder))) {
            escapeChars [folder] = GetFolderPath ((SpecialFolder)Enum.Parse (typeof(SpecialFolder), folder, true));
          }

          foreach (DictionaryEntry envEntry in GetEnvironmentVariables ()) {
            escapeChars [envEntry.Key] = envEntry.Value;
          }
        } catch (System.Security.SecurityException) {
          throw new Exception("Plugin configuration failed. Security exception while trying to expand environment variables. Error Ignored. No Expansion.");
        }
        object parameter = null;

        // convert the value to the property type
				if (paraType.BaseType == typeof(Enum)) 
        {
					// Enum values parse ignoring case, so "red" sets Red; a comma list such as
					// "Bold, Italic" combines flags.
					parameter = Enum.Parse (paraType, val, true);
				} 
        else if (paraType.FullName == "System.Drawing.Color") 
        {
					// Color types are matched by full name and resolved with Color.FromName, so a
					// value like "Red" gives the named color.
					parameter = System.Drawing.Color.FromName (val);
        } 
        else 
        {
					// Every other property type goes through Convert.ChangeType, which throws for
					// a string it cannot convert.
					parameter = Convert.ChangeType (val, paraType);
        }

        if (parameter != null) 
        {
					if (pi != null) 
          {
						pi.SetValue (target, parameter, BindingFlags.SetProperty, null, null, System.Globalization.CultureInfo.InvariantCulture);
					} 
          else if (mi != null) 
          { // must be method
						mi.Invoke (target, BindingFlags.InvokeMethod, null, new object [] { parameter }, System.Globalization.CultureInfo.InvariantCulture);
					}
				} 
        else 
        {
					// conversion failed
					throw new Exception( string.Format("Configurator: Unable to set property '{0}' on object '{1}' using value '{2}' (with acceptable conversion types).",
						name, target, val)); 
				}
			} 
      else 
      { // no value attribute must be one of type factory, object, properties or arrayList
				// A concrete class property may omit the type attribute; interfaces and abstract
				// types must name a concrete type.
				Type defaultTargetType = null;
				if (paraType.IsClass && ! paraType.IsAbstract) 
        {
					defaultTargetType = paraType;
        }
        
				// Create the object to assign to the property
				object project = CreateObjectFromXml(element, defaultTargetType, paraType);
				
        if (project == null) 
        {
					throw new Exception( string.Format("Plugin configuration failed. Failed to create object to set param: '{0}'.", name) );
				}
				if (pi != null) 
				{ 
          pi.SetValue (target, project, BindingFlags.SetProperty, null, null, System.Globalization.CultureInfo.InvariantCulture);
				} 
        else if (mi != null) 
        { // must be method
				  mi.Invoke (target, BindingFlags.InvokeMethod, null, new object [] { project }, System.Globalization.CultureInfo.InvariantCulture);
				}
      }
    }

    /// <summary>
    /// Resolves the type named by the type attribute, or falls back to defaultTargetType, checks it
    /// fits typeConstraint, creates it with its public parameterless constructor and configures it
    /// from its child elements.
    /// </summary>
    private object CreateObjectFromXml(XmlElement element, Type defaultTargetType, Type typeConstraint)
		{
      // Extract the type attribute.
			Type objectType = null;
			string objectTypeString = element.GetAttribute(TYPE_ATTR);

      // If the type is specified then use it
			if (objectTypeString == null || objectTypeString.Length == 0)
			{
				if (defaultTargetType == null)
				{
					throw new Exception("Plugin configuration failed. Object type not specified. Cannot create object.");
				} 
        else 
        {
					objectType = defaultTargetType;
				}
			} 
      else 
      {
				// Extract a Type from the string
				try 
        { 
					// A name without a comma, such as "Foo.Bar", is searched case-insensitively in
					// the calling assembly; "Foo.Bar, FooLib" is treated as assembly-qualified.
					if (objectTypeString.IndexOf(',') == -1)
					{
						// assume the type is in the same assembly as the calling assembly
						objectType = Assembly.GetCallingAssembly().GetType(objectTypeString, true, true);
					} 
          else 
          {
						objectType = System.Type.GetType(objectTypeString, true, true);
					}
				} 
        catch (Exception ex) 
        {
					throw new Exception("Plugin configuration failed. Failed to find type [" + objectTypeString + "]", ex);
				}
			}

			bool createInstance = false;

			// The created type must be assignable to the property type, e.g. a subclass or an
			// implementation of an interface property.
			if (typeConstraint != null && !typeConstraint.IsAssignableFrom(objectType))
			{
				throw new Exception("Plugin configuration failed. Object type [" + objectType.FullName + "] is not assignable to type [" + typeConstraint.FullName + "]. There are no acceptable type convertions.");
			}

			// Only a public parameterless constructor is accepted; types without one fail here.
			ConstructorInfo constructor = objectType.GetConstructor (new Type[0]);
      
      if (constructor == null) 
      {
				throw new Exception("Plugin configuration failed. Failed to find default constructor for type [" + objectType.FullName + "]");
			}

      // create the instance using the default constructor
			object createdObject = constructor.Invoke (BindingFlags.Public | BindingFlags.Instance, null, new object[0], System.Globalization.CultureInfo.InvariantCulture);
			
			createInstance = true;

      // Set the properties using property setters.
			foreach (XmlNode childNode in element.ChildNodes) 
      {
				// Child elements become properties of the new object, following the same rules as
				// top-level parameters.
				if (childNode.NodeType == XmlNodeType.Element) 
        {
					SetParameter ((XmlElement)childNode, createdObject);
				}
			}

			if (!createInstance) 
      {
				// no object creation wanted
				return null;
			}
			
      return createdObject;
		}
  }
}
