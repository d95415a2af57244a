/*
 * Loads XML settings files into XmlDocument instances and hands out configurator objects that read
 * and write named sections under a root element called "DrabeTix.Runtime.Configuration".
 * ConfiguratorManager caches one configurator for each of three files: a per-user file under local
 * application data, a system.xml beside the calling assembly, and the first custom file requested.
 * The numbered custom variants build a fresh configurator on every call. XmlConfigurator2 turns
 * objects into element trees through ObjectConfigurator2 and SerializeElementsXmlWriter, while
 * XmlConfigurator3 stores a serialized string as a section's text. ObjectConfigurator uses
 * reflection to write public properties as elements with Value attributes and to read them back,
 * creating nested objects from type names.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Reflection;
using DrabeTix.Diagnostics.Tracing;
using System.ComponentModel;
using System.Text;

namespace DrabeTix.Runtime.Configuration
{
	#region Configurator Manager

	/// <summary>
	/// Provides configurators for the user, system and custom settings files.
	/// </summary>
	public class ConfiguratorManager
	{
		/// <summary>
		/// Cached configurators. Each is created on first request and then reused for the rest of
		/// the process, since nothing here resets them to null.
		/// </summary>
		private static XmlConfigurator localUserConfigurator = null;
		private static XmlConfigurator systemConfigurator = null;
		private static XmlConfigurator customConfigurator = null;

        private static string productName = "Default";
		/// <summary>
		/// The DrabeTix.Runtime.Configuration product name.
		/// </summary>
		public static string ProductName
		{
			get 
			{
				return productName;
			}
			set
			{
				// An empty string is ignored and keeps the previous name. Null is stored, and
				// GetLocalUserConfigurator then replaces it with a fallback name.
				if (value != string.Empty)
					productName = value;
			}
		}


		private static string companyName = "Lorvidex";
		/// <summary>
		/// The company name.
		/// </summary>
		public static string Company
		{
			get 
			{
				return companyName;
			}
			set
			{
				// As with ProductName, an empty string leaves the current company name unchanged.
				if (value != string.Empty)
					companyName = value;
			}
		}


		/// <summary>
		/// The tracer is requested for the XmlConfigurator type, not for this class.
		/// </summary>
		static ITrace trace = TraceManager.GetTracer(typeof(XmlConfigurator));		

		public ConfiguratorManager()
		{
		}

		/// <summary>
		/// Creates an Configurator that operates on the configuration file for the current user and the DrabeTix product. 
		/// ConfiguratorManager.ProductName and ConfiguratorManager.Company properties must be set to appropriate values.
		/// </summary>
		/// <returns></returns>
		public static XmlConfigurator GetLocalUserConfigurator()
		{
			// The path is computed only once. ProductName and Company must therefore be set before
			// the first call, because later changes do not affect the cached configurator.
			if (localUserConfigurator == null)
			{
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				string folder = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				folder = Path.Combine(folder, companyName);

				if (productName == null || productName == string.Empty)
					productName = "DrabeTix Professional";

				folder = Path.Combine(folder, productName);

				// The folder is created up front so that a later save of user.settings has
				// somewhere to write. CreateDirectory also creates the company folder if it is
				// missing.
				if (!System.IO.Directory.Exists(folder))
					System.IO.Directory.CreateDirectory(folder);				

				string strFileName = Path.Combine(folder, "user.settings");

				try
				{
					FileInfo fi = new FileInfo(strFileName);
					// A missing or zero-length file is not loaded and leaves an empty document.
					// Load errors, such as malformed XML, are logged and also replaced by an empty
					// document, so the caller always gets a configurator.
					if (fi.Exists && fi.Length > 0)
					{
						doc.Load(strFileName);
					}
				}
				catch (Exception ex)
				{
					trace.WriteError(string.Format("Cannot load user settings from file {0}. Message: {1}", strFileName, ex));
					doc = new System.Xml.XmlDocument();
				}
				localUserConfigurator = new XmlConfigurator(doc);
				// Filename is set even when the file did not exist, so a later save creates the
				// file at this path.
				localUserConfigurator.Filename = strFileName;
			}

			return localUserConfigurator;
		}


		public static XmlConfigurator GetSystemConfigurator()
		{
			if (systemConfigurator == null)
			{
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				// GetCallingAssembly returns the assembly whose code called this method, so
				// system.xml is looked up beside that assembly. Because of caching, the first
				// caller fixes the path for all later callers.
				string folder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetCallingAssembly().Location);
				if (!System.IO.Directory.Exists(folder))
					throw new Exception("Folder not found.");


				string strFileName = Path.Combine(folder, "system.xml");

				try
				{
					FileInfo fi = new FileInfo(strFileName);
					if (fi.Exists && fi.Length > 0)
					{
						doc.Load(strFileName);
					}
				}
				catch (Exception ex)
				{
					trace.WriteError(string.Format("Cannot load user settings from file {0}. Message: {1}", strFileName, ex));
					doc = new System.Xml.XmlDocument();
				}
				systemConfigurator = new XmlConfigurator(doc);
				systemConfigurator.Filename = strFileName;
			}
			return systemConfigurator;
		}




		/// <summary>
		/// Creates an Configurator that operates on a custom xml file. If the filename does not exist 
		/// or is invalid an new XML document is created in memory. In that case the Filename property must be set 
		/// in order to save the Document. 
		/// </summary>
		/// <param name="file">The file on which the config object should operate.</param>
		/// <returns></returns>
		public static XmlConfigurator GetCustomConfigurator(string file)
		{
			// Only the first call's file is used. Once cached, later calls return the same
			// configurator whatever file they pass.
			if (customConfigurator == null)
			{
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

				try
				{
					FileInfo fi = new FileInfo(file);
					if (fi.Exists && fi.Length > 0)
					{
						doc.Load(file);
					}
				}
				catch (Exception ex)
				{
					trace.WriteError(string.Format("Cannot load user settings from file {0}. Message: {1}", file, ex));
					doc = new System.Xml.XmlDocument();
				}
				customConfigurator = new XmlConfigurator(doc);
				customConfigurator.Filename = file;
			}

			return customConfigurator;

		}

		/// <summary>
		/// Returns the cached custom configurator, or null if GetCustomConfigurator(string) has not
		/// been called yet.
		/// </summary>
		public static XmlConfigurator GetCustomConfigurator()
		{
			return customConfigurator;
		}

		/// <summary>
		/// Creates an Configurator that operates on a custom xml file. If the filename does not exist 
		/// or is invalid an new XML document is created in memory. In that case the Filename property must be set 
		/// in order to save the Document. 
		/// </summary>
		/// <param name="file">The file on which the config object should operate.</param>
		/// <returns></returns>
		public static XmlConfigurator2 GetCustomConfigurator2(string file)
		{
			// Not cached. Each call reads the file again and returns an independent configurator
			// with its own document. When two instances on one file both save, the last save
			// overwrites the file.
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

			try
			{
				FileInfo fi = new FileInfo(file);
				if (fi.Exists && fi.Length > 0)
				{
					doc.Load(file);
				}
			}
			catch (Exception ex)
			{
				trace.WriteError(string.Format("Cannot load user settings from file {0}. Message: {1}", file, ex));
				doc = new System.Xml.XmlDocument();
			}
			XmlConfigurator2 newConfigurator = new XmlConfigurator2(doc);
			newConfigurator.Filename = file;

			return newConfigurator;
		}


		/// <summary>
		/// Creates an Configurator that operates on a custom xml file. If the filename does not exist 
		/// or is invalid an new XML document is created in memory. In that case the Filename property must be set 
		/// in order to save the Document. 
		/// </summary>
		/// <param name="file">The file on which the config object should operate.</param>
		/// <returns></returns>
		public static XmlConfigurator3 GetCustomConfigurator3(string file)
		{
			// Same loading rules as GetCustomConfigurator2, but it wraps the document in an
			// XmlConfigurator3, which stores sections as serialized strings.
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

			try
			{
				FileInfo fi = new FileInfo(file);
				if (fi.Exists && fi.Length > 0)
				{
					doc.Load(file);
				}
			}
			catch (Exception ex)
			{
				trace.WriteError(string.Format("Cannot load user settings from file {0}. Message: {1}", file, ex));
				doc = new System.Xml.XmlDocument();
			}
			XmlConfigurator3 newConfigurator = new XmlConfigurator3(doc);
			newConfigurator.Filename = file;

			return newConfigurator;
		}
	}

	#endregion

	#region XmlConfigurator2

	public class XmlConfigurator2
	{
		static readonly ITrace trace = TraceManager.GetTracer(typeof(XmlConfigurator));

		XmlDocument doc = null;
		/// <summary>
		/// Converts between objects and the element trees that the reader and writer classes
		/// exchange with the document.
		/// </summary>
		ObjectConfigurator2 oc = null;

		string filename = "";

		/// <summary>
		/// A null document is rejected. The filename stays empty until it is set, and while it is
		/// empty Serialize changes only the in-memory document.
		/// </summary>
		public XmlConfigurator2(XmlDocument doc)
		{
			if (doc == null)
				throw new ArgumentNullException();

			oc = new ObjectConfigurator2();
			this.doc = doc;
		}

		public string Filename
		{
			get
			{
				return filename;
			}
			set
			{
				filename = value;
			}
		}


		/// <summary>
		/// Reads the section named by key directly under the root element. If the section is
		/// missing, obj is left unchanged. Otherwise SerializeElementsXmlReader converts the
		/// section and ObjectConfigurator2 applies the result to obj.
		/// </summary>
		public void Configure(object obj, string key)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			if (key == string.Empty)
				throw new ArgumentNullException("key");


			// The key is appended to an XPath expression, so it must be a valid element name. For
			// example, key "Window" selects the Window element under the root.
			XmlNode node = doc.SelectSingleNode("DrabeTix.Runtime.Configuration/" + key);

			if (node == null)
				return;

			SerializeElementsXmlReader reader = new SerializeElementsXmlReader();
			oc.Configure(obj, reader.Read(node));
		}



		public void Serialize(object obj, string key)
		{
			// Uses no custom ignore attribute, and by way of the next overload ignoreWrongRoot is
			// true.
			Serialize(obj, key, null);
		}


		public void Serialize(object obj, string key, Type customIgnoreAttribute)
		{
			Serialize(obj, key, customIgnoreAttribute, true);
		}


		public void Serialize(object obj, string key, Type customIgnoreAttribute, bool ignoreWrongRoot)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			if (key == string.Empty)
				throw new ArgumentNullException("key");

			// Both lookups run before any root repair. If the root is missing, objDataElement is
			// also null, so a new section is created under the new root.
			XmlNode node = doc.SelectSingleNode("DrabeTix.Runtime.Configuration");
			XmlNode objDataElement = doc.SelectSingleNode("DrabeTix.Runtime.Configuration/" + key);


			if (node == null)
			{
				// With ignoreWrongRoot true, any existing content, such as a file with a different
				// root, is discarded first. With false, appending a second document element makes
				// XmlDocument throw, and that is rethrown as the wrong-root exception.
				try
				{
					// ignore wrong root
					if (ignoreWrongRoot)
						if (doc.HasChildNodes)
						    doc.RemoveAll();
					
					node = doc.CreateElement("DrabeTix.Runtime.Configuration");
					doc.AppendChild(node);
				}
				catch (Exception ex)
				{
					throw new Exception("Cannot serialize '" + key + "'. The xml root element in the file '" + filename + "' has the wrong name. Expected root name would be 'DrabeTix.Runtime.Configuration'.", ex);	
				}
			}



			if (objDataElement == null)
			{
				objDataElement = doc.CreateElement(key);
				node.AppendChild(objDataElement);
			}
			else
			{
				// RemoveAll clears the section's children and attributes, so the written elements
				// replace the old content instead of being added to it.
				objDataElement.RemoveAll();
			}
			SerializeElementsXmlWriter writer = new SerializeElementsXmlWriter();
			// The writer requires the tree's root to be a SerializeElementGroup and writes only
			// its children into the section.
			writer.Write(oc.Serialize(obj, key, customIgnoreAttribute), objDataElement);

			try
			{
				// The file is saved after every Serialize call. A failed save is logged as a
				// warning and not thrown, so the in-memory change stays even when the file was not
				// written.
				if (filename != string.Empty)
					doc.Save(filename);
			}
			catch (Exception ex)
			{
                trace.WriteWarning(string.Format("Cannot save user settings file '{0}'. Error: {1}", filename, ex.Message));
			}
		}
	}
	#endregion

	#region XmlConfigurator3
	public class XmlConfigurator3
	{
		static readonly ITrace trace = TraceManager.GetTracer(typeof(XmlConfigurator));

		XmlDocument doc = null;

		string filename = "";

		/// <summary>
		/// Stores each object as one serialized XML string in a section's text, not as child
		/// elements.
		/// </summary>
		public XmlConfigurator3(XmlDocument doc)
		{
			if (doc == null)
				throw new ArgumentNullException();

			this.doc = doc;
		}

		public string Filename
		{
			get
			{
				return filename;
			}
			set
			{
				filename = value;
			}
		}

		/// <summary>
		/// Returns null when the section is missing. Otherwise the section's InnerText is
		/// deserialized as objectType with Unicode encoding, the same encoding that Serialize uses.
		/// </summary>
		public object Configure(System.Type objectType, string key)
		{
			if (objectType == null)
				throw new ArgumentNullException("objectType");

            if (key == string.Empty)
                throw new ArgumentNullException("key");


            XmlNode node = doc.SelectSingleNode("DrabeTix.Runtime.Configuration/" + key);

			if (node == null)
				return null;


			return DotNetSerializer.DeserializeFromXmlString(node.InnerText, objectType, Encoding.Unicode);
		}


		public void Serialize(object obj, string key)
		{
            // Serializes with ignoreWrongRoot set to true, so a document with another root is
            // cleared.
            Serialize(obj, key, true);
		}


		public void Serialize(object obj, string key, bool ignoreWrongRoot)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

            if (key == string.Empty)
                throw new ArgumentNullException("key");

            XmlNode rootNode = doc.SelectSingleNode("DrabeTix.Runtime.Configuration");
            XmlNode node = doc.SelectSingleNode("DrabeTix.Runtime.Configuration/" + key);
			if (rootNode == null)
			{
				try
				{
                    // ignore wrong root
                    if (ignoreWrongRoot)
					if (doc.HasChildNodes)
						doc.RemoveAll();

                    rootNode = doc.CreateElement("DrabeTix.Runtime.Configuration");
                    doc.AppendChild(rootNode);
				}
				catch (Exception ex)
				{
					throw new Exception("Cannot serialize '" + key + "'. The xml root element in the file '" + filename + "' has the wrong name. Expected root name would be 'DrabeTix.Runtime.Configuration'.", ex);
				}
			}


         	// An existing section node is kept and reused. Setting InnerText replaces all of its
         	// children with one text node, so the serialized string is stored as escaped text.
         	if (node == null)
			{
                node = doc.CreateElement(key);
                rootNode.AppendChild(node);
			}

            string val = DotNetSerializer.SerializeToXmlString(obj, Encoding.Unicode);
            node.InnerText = val;



			try
			{
				if (filename != string.Empty)
					doc.Save(filename);
			}
			catch (Exception ex)
			{
                trace.WriteWarning(string.Format("Cannot save user settings file '{0}'. Error: {1}", filename, ex.Message));
			}
		}
	}

	#endregion
	
	#region SerializeElementsXmlWriter
	/// <summary>
	/// Writes a tree of ISerializeElement items into an existing XML node.
	/// </summary>
	public class SerializeElementsXmlWriter
	{
		public void Write(ISerializeElement element, XmlNode parentNode)
		{
            // The root group does not become an element itself, because the caller supplies the
            // parent node that takes its place.
            if (!(element is SerializeElementGroup))
                throw new Exception("element is no SerializeElementGroup");

            SerializeElementGroup orignalRoot = (SerializeElementGroup)element;
            foreach (ISerializeElement e in orignalRoot.Elements)
                WriteElement(e, parentNode);
		}

		private void WriteElement(ISerializeElement element, XmlNode parentNode)
		{
			// A group becomes an element named after the group, with a type attribute only when
			// TypeName is non-empty. Its children are then written recursively inside it.
			if (element is SerializeElementGroup)
			{
				SerializeElementGroup cont = (SerializeElementGroup)element;
				XmlElement groupElement = parentNode.OwnerDocument.CreateElement(cont.Name);
                if (!string.IsNullOrEmpty(((SerializeElementGroup)element).TypeName))
					groupElement.SetAttribute("type", ((SerializeElementGroup)element).TypeName);
				
                parentNode.AppendChild(groupElement);

				foreach (ISerializeElement e in cont.Elements)
					WriteElement(e, groupElement);
			}
			else
			{
				// Any non-group item is cast to SerializeElement. For a leaf Width with value 10,
				// this writes a Width element with text 10, or, when AsXmlAttribute is set, a
				// Width="10" attribute on the parent, which must then be an XmlElement.
				if (!((SerializeElement)element).AsXmlAttribute)
				{
					XmlElement groupElement = parentNode.OwnerDocument.CreateElement(element.Name);
					groupElement.InnerText = ((SerializeElement)element).Value;
					parentNode.AppendChild(groupElement);
				}
				else
				{
					((XmlElement)parentNode).SetAttribute(element.Name, ((SerializeElement)element).Value);
				}
			}
		}
	}

	#endregion

	#region ObjectConfigurator

	public class ObjectConfigurator
	{
		/// <summary>
		/// Attribute lookups with GetAttribute are case-sensitive, so "name" must be lower case
		/// while "Value" and "Type" are capitalized, as written here.
		/// </summary>
		private const string PARAM_TAG  = "param";
        private const string VALUE_ATTR = "Value";  
        private const string NAME_ATTR = "name";    
        private const string TYPE_ATTR = "Type";      

		/// <summary>
		/// Assembly used to resolve type names that contain no comma.
		/// </summary>
		private Assembly callingAssembly = null;

		public ObjectConfigurator(Assembly callingAssembly)
		{
			this.callingAssembly = callingAssembly;
		}


		public ObjectConfigurator()
		{
			// GetCallingAssembly yields the assembly that called this constructor, so unqualified
			// type names resolve in the caller's assembly.
			callingAssembly = Assembly.GetCallingAssembly();
		}


		public string Serialize(object obj)
		{
			return Serialize(obj, null);
		}


		/// <summary>
		/// The result's root element is named after obj's type; an object of class Settings gives a
		/// Settings element. obj must be non-null, since GetType is called on it.
		/// </summary>
		public string Serialize(object obj, System.Type customIgnoreAttribute)
		{
			XmlDocument doc = new XmlDocument();

			Type type = obj.GetType();
			string key = type.Name;

			XmlElement xmlTargetElement = doc.CreateElement(type.Name);
			doc.AppendChild(xmlTargetElement);

			SerializeObject(xmlTargetElement, obj, customIgnoreAttribute);

			return doc.OuterXml;
		}


		/// <summary>
		/// Configures a target from a text.
		/// </summary>
		/// <param name="obj">The target object to configure.</param>
		/// <param name="text">The text configuration.</param>
		public void Configure(object obj, string text)
		{
			// The text's first node must be the root element, and each of its child nodes is cast
			// to XmlElement. A comment or text node among them makes the loop throw.
			XmlDocument document = new XmlDocument();
			document.LoadXml(text);

			// Configure
			foreach(XmlElement element in document.FirstChild)
				SetParameter(element, obj);
		}


		/// <summary>
		/// Configures a target from a list of elements.
		/// </summary>
		/// <param name="obj">The target object to configure.</param>
		/// <param name="list">The configuration elements.</param>
		public  void Configure(object obj, XmlNodeList list)
		{
			// Configure
			foreach(XmlElement element in list)
				SetParameter(element, obj);
		}

		/// <summary>
		/// Walks every public property of obj. A property is skipped when it has XmlIgnore or the
		/// custom ignore attribute. Nested objects are serialized with no custom attribute, so
		/// below the top level only XmlIgnore applies.
		/// </summary>
		private void SerializeObject(XmlElement xmlTargetElement, object obj, Type customIgnoreAttribute)
		{

			Type targetType = obj.GetType();

			// for each readable property			
			
			foreach(PropertyInfo pi in targetType.GetProperties())
			{

				
				// The getter runs before the ignore check, so even ignored properties are read.
				object val = pi.GetValue(obj, null);
                Type type = pi.PropertyType;
				
				
				bool ignoreProperty = false;
				foreach(object att in pi.GetCustomAttributes(false))
				{
					if (att is XmlIgnoreAttribute)
						ignoreProperty = true;
                   
					if (customIgnoreAttribute != null)
						if (att.GetType() == customIgnoreAttribute)
							ignoreProperty = true;

				}

				if (ignoreProperty)
					continue;

				// A settable, serializable, non-array public or enum property is written as a
				// single value. An int Width of 10, for example, becomes a Width element with
				// Value="10". Read-only and array properties fall through to the nested-object
				// branch when they hold a class instance.
				if (type.IsSerializable &&
					!type.IsArray && 
					pi.CanWrite && 
					(type.IsPublic || type.IsEnum))
				{
					// Primitive property				

					if (val == null)
					    continue;

					TypeConverter converter = TypeDescriptor.GetConverter(type);

					if (converter.CanConvertTo(typeof(string)))
					{
						// Invariant culture means 1.5 is written as "1.5" in every locale, which
						// matches the invariant parsing in SetParameter.
						val = converter.ConvertTo(null, System.Globalization.CultureInfo.InvariantCulture, val, typeof(string));

						
                        
						XmlElement xmlValElement = xmlTargetElement.OwnerDocument.CreateElement(pi.Name);
						XmlAttribute valueAtt = xmlTargetElement.OwnerDocument.CreateAttribute(VALUE_ATTR);
						valueAtt.Value = val.ToString();
						xmlValElement.Attributes.Append(valueAtt);
						xmlTargetElement.AppendChild(xmlValElement);
					}
					else
					{
						System.Diagnostics.Trace.WriteLine("Cannot convert " + pi.Name + " to a string value.");
					}
				}
				else
				{
					// Sub Configuration
					if (type.IsClass && val != null)
					{
						// serialize sub obj recurse
						string objName = pi.Name;

						XmlElement objValElement = xmlTargetElement.OwnerDocument.CreateElement(objName);
						xmlTargetElement.AppendChild(objValElement);


						XmlAttribute typeAtt = xmlTargetElement.OwnerDocument.CreateAttribute(TYPE_ATTR);
						// An assembly-qualified name contains commas, so CreateObjectFromXml
						// resolves it through Type.GetType rather than the calling assembly.
						typeAtt.Value = val.GetType().AssemblyQualifiedName;
						objValElement.Attributes.Append(typeAtt);

						SerializeObject(objValElement, val, null);
					}
				}
			}
		}

		private void SetParameter(XmlElement element, object target) 
		{	
			// A param element supplies the property name in its name attribute; any other element
			// uses its own name. So param with name="Width" and a Width element both target Width,
			// and the lookup ignores case.
			string name = element.GetAttribute(NAME_ATTR);
			if (element.LocalName != PARAM_TAG || name == null || name.Length == 0)
				name = element.LocalName;

			Type targetType = target.GetType();
			Type propertyType = null;
			PropertyInfo pInfo = null;
			MethodInfo mInfo = null;

			pInfo = targetType.GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
			
			// Unknown or read-only properties are traced and skipped, so one bad element does not
			// stop the others from being applied.
			if (pInfo == null || !pInfo.CanWrite)
			{
				System.Diagnostics.Trace.WriteLine(string.Format("Configurator: Cannot find Property '{0}' to set object on '{1}'", name, target.ToString()));
				return;
			}

			propertyType = pInfo.PropertyType;

			if (element.GetAttributeNode(VALUE_ATTR) != null)
			{
				string strValue = element.GetAttribute(VALUE_ATTR);
                try
                {
                    // Placeholders are expanded from the table built by GetEnvironmentVariables.
                    // If the expansion is denied with a SecurityException, the raw string is used.
                    strValue = OptionConverter.SubstVars(strValue, GetEnvironmentVariables());
                }
                catch (System.Security.SecurityException)
                {
                    System.Diagnostics.Trace.WriteLine("Configurator: Security exception while trying to expand environment variables. Error Ignored. No Expansion.");
                }

				object val = null;
				// Enums are parsed by name, ignoring case. Other types go through
				// Convert.ChangeType with invariant culture, and a conversion failure throws out
				// of this method.
				if (propertyType.BaseType == typeof (System.Enum))
					val = System.Enum.Parse(propertyType, strValue, true);
				else 
					val = System.Convert.ChangeType(strValue, propertyType, System.Globalization.CultureInfo.InvariantCulture);

				if (val != null)
				{
					if (pInfo != null)
						pInfo.SetValue(target, val, BindingFlags.SetProperty, null, null, System.Globalization.CultureInfo.InvariantCulture);
					else if (mInfo != null)
						mInfo.Invoke(target, BindingFlags.InvokeMethod, null, new object[] {val}, System.Globalization.CultureInfo.InvariantCulture);
				} 
				else 
				{
					System.Diagnostics.Trace.WriteLine(string.Format("Configurator: Unable to set property '{0}' on object '{1}' using value '{2}' (with acceptable conversion types).", name, target, strValue));
				}

			}
			else
			{
				// A concrete class property type serves as the default when the element has no
				// Type attribute. For interface or abstract property types, the Type attribute is
				// required.
				Type target2 = null;
				if (propertyType.IsClass && !propertyType.IsAbstract)
					target2 = propertyType;

				object createdObj = CreateObjectFromXml(element, target2, propertyType);
				if (createdObj == null)
				{
					System.Diagnostics.Trace.WriteLine(string.Format("Configurator: Failed to create object to set param: '{0}'.", name));
				}
				else if (pInfo != null)
				{
					pInfo.SetValue(target, createdObj, BindingFlags.SetProperty, null, null, System.Globalization.CultureInfo.InvariantCulture);
				}
				else if (mInfo != null)
				{
					mInfo.Invoke(target, BindingFlags.InvokeMethod, null, new object[] {createdObj}, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
		}
		/// <summary>
		/// Resolves the type, checks it against the constraint, constructs the object, applies the
		/// child elements, then activates the object. Every failure is traced and returns null.
		/// </summary>
		private object CreateObjectFromXml(XmlElement element, Type defaultTargetType, Type typeConstraint)
		{
			Type objectType = null;

			// Get the object type
			string objectTypeName = element.GetAttribute(TYPE_ATTR);
			if (objectTypeName == null || objectTypeName.Length == 0)
			{
				if (defaultTargetType == null)
				{
					System.Diagnostics.Trace.WriteLine("TraceConfigurator: Object type not specified. Cannot create object.");
					return null;
				}
				else
				{
					objectType = defaultTargetType;
				}
			}
			else
			{
				try
				{
					// A name without a comma is looked up in callingAssembly, ignoring case. A
					// name with a comma is treated as assembly-qualified and passed to
					// Type.GetType.
					if (objectTypeName.IndexOf(',') == -1)
						objectType = callingAssembly.GetType(objectTypeName, true, true);
					else
						objectType = Type.GetType(objectTypeName, true, true);
				}
				catch(Exception)
				{
					System.Diagnostics.Trace.WriteLine("TraceConfigurator: Failed to find type [" + objectTypeName + "]");
					return null;
				}
			}

			// Got the object type check that it meets the typeConstraint (if any)
			if (typeConstraint != null)
			{
				// The resolved type must be assignable to the property type; a subclass or an
				// implementing class passes.
				if (!typeConstraint.IsAssignableFrom(objectType))
				{
					System.Diagnostics.Trace.WriteLine("TraceConfigurator: Object type [" + objectType.FullName + "] is not assignable to type [" + typeConstraint.FullName + "]. There are no acceptable type convertions.");
					return null;
				}
			}

			// Look for the default constructor for the object type
			ConstructorInfo defaultConstructor = objectType.GetConstructor(new Type[0]);
			if (defaultConstructor == null)
			{
				System.Diagnostics.Trace.WriteLine("DOMConfigurator: Failed to find default constructor for type [" + objectType.FullName + "]");
				return null;
			}

			// Create using the default constructor
		    object createdObject = defaultConstructor.Invoke(BindingFlags.Instance | BindingFlags.Public, null, new object[0], System.Globalization.CultureInfo.InvariantCulture);

			// Now set any params on the object
			foreach(XmlNode currentNode in element.ChildNodes)
			{
				// Text, comment and other non-element child nodes are skipped. Each element
				// recursively sets a property on the new object.
				if (currentNode.NodeType == XmlNodeType.Element)
				{
					// Look for params
					SetParameter((XmlElement)(currentNode), createdObject);
				}
			}

            // ActivateOptions runs only after all child parameters have been set, so it sees the
            // fully configured object.
            if (createdObject is IOptionHandler)
            {
				((IOptionHandler)createdObject).ActivateOptions();
            }

			return createdObject;
		}

        /// <summary>
        /// Built once and cached in a static table shared by all instances. Special folder names
        /// such as ApplicationData are added first, mapped to their paths. Environment variables
        /// are added next and overwrite any entry with the same name. Later changes to the
        /// environment are not picked up.
        /// </summary>
        private IDictionary GetEnvironmentVariables()
        {
            if (environmentVariables == null)
            {
                environmentVariables = new Hashtable();
                foreach (string name in Enum.GetNames(typeof(Environment.SpecialFolder)))
                    environmentVariables[name] = Environment.GetFolderPath((Environment.SpecialFolder) Enum.Parse(typeof(Environment.SpecialFolder), name, true));
                foreach (DictionaryEntry pair in Environment.GetEnvironmentVariables())
                    environmentVariables[pair.Key] = pair.Value;
            }
            return environmentVariables;
        }

        private static Hashtable environmentVariables;
    }

	#endregion
}
