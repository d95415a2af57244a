using System;
using System.Collections;
using System.Xml.Serialization;

using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Config
{
	/// <summary>
	/// Abtract description of a model item. Provides basic functionality for Reflectio where everything is
	/// stringified.
	/// Used by all FFD Model/View Object Descriptors.
	/// </summary>
	public class ItemDescriptor
	{
		/// <summary>
		/// Property name to invoke on the object through reflection.
		/// </summary>
		protected string propertyName;

		/// <summary>
		/// Namespace of the Interface that the BusinessObject must implement to be INcluded in the TreeView.
		/// </summary>
		protected string interfaceName;


		/// <summary>
		/// All XmlAttributes that are not specified as part of the Config Schema
		/// This allows Direct Controls (and potentially container controls)
		/// to add to WindowsConfig.xml Element or custom objects. i.e. Config.Controls.DirectControlDescriptor
		/// </summary>
		[XmlAnyAttribute]
		protected System.Xml.XmlAttribute[] xmlAttributes;

		/// <summary>
		/// All the properties that are not specified as part of the Config Schema
		/// These properties are the key, value pair to based to the method
		/// </summary>
		protected Hashtable transientProperties;

		/// <summary>
		/// Parameterless constructor for serialization
		/// </summary>
		public ItemDescriptor()
		{
			// Empty strings rather than null, so serialized output and string comparisons do not
			// meet null.
			interfaceName = "";
			propertyName = "";
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ItemDescriptor(string interfaceName, string propertyName)
		{
			this.interfaceName = interfaceName;
			// Assigned through the property setter; the interface name goes to the field directly.
			this.PropertyName = propertyName;
		}

		/// <summary>
		/// Get the Interface Namespace
		/// </summary>
		public string InterfaceName
		{
			get { return this.interfaceName; }
			set { this.interfaceName = value; }
		}

		/// <summary>
		/// Property Name of the attribute to invoke
		/// </summary>
		public string PropertyName
		{
			get { return this.propertyName; }
			set { this.propertyName = value; }
		}

		/// <summary>
		/// Collection of valid XmlAttributes
		/// </summary>
		[XmlAnyAttribute]
		public System.Xml.XmlAttribute[] XmlAttributes
		{
			get { return this.xmlAttributes; }
			set { this.xmlAttributes = value; }
		}

		/// <summary>
		/// COntainer for non-Standard properties to invoke
		/// </summary>
		[XmlIgnore]
		public Hashtable TransientProperties
		{
			get { return this.transientProperties; }
			set { this.transientProperties = value; }
		}

		/// <summary>
		/// Helper method to indentify an Xml Attribute of the object
		/// </summary>
		/// <param name="attributeName"></param>
		/// <returns></returns>
		public string GetXmlAttributeValue(string attributeName)
		{
			string attributeValue = null;
			if (this.xmlAttributes != null)
			{
				foreach (System.Xml.XmlAttribute attribute in this.xmlAttributes)
				{
					if (attribute.Name == attributeName)
					{
						// Returns the first match by exact, case-sensitive name; returns null when
						// nothing matches or the array is null.
						attributeValue = attribute.Value;
						break;
					}
				}
			}
			return attributeValue;
		}

		/// <summary>
		/// To append attributes. i.e. direct controls may want ot add to XmlNode toolpath(XmlNode)
		/// </summary>
		/// <param name="size"></param>
		/// <returns></returns>
		public int ResizeXmlAttributes(int size)
		{
			// Returns the first empty slot for the caller to fill, or -1 when size is not positive
			// and nothing changes. Example: 3 existing attributes plus size 2 gives a 5-slot array
			// and returns 3.
			int startIndexToLoad = -1;
			if (size > 0)
			{
				if (xmlAttributes == null)
				{
					xmlAttributes = new System.Xml.XmlAttribute[size];
					startIndexToLoad = 0;
				}
				else
				{
					System.Xml.XmlAttribute[] t_xmlAttributes = xmlAttributes;
					xmlAttributes = new System.Xml.XmlAttribute[t_xmlAttributes.Length + size];
					for (int i = 0; i < t_xmlAttributes.Length; i++)
					{
						xmlAttributes[i] = t_xmlAttributes[i];
					}
					startIndexToLoad = t_xmlAttributes.Length;
				}
			}
			return startIndexToLoad;
		}

		/// <summary>
		/// Remove attributes, used for removing java script which cant be Serialized
		/// </summary>
		/// <param name="startsWith"></param>
		public void RemoveXmlAttributes(string startsWith)
		{
			if (xmlAttributes != null)
			{
				// The first pass counts matches so the new array can be sized exactly. StartsWith
				// uses culture-sensitive comparison.
				int noToBeRemoved = 0;
				for (int i = 0; i < xmlAttributes.Length; i++)
				{
					if (xmlAttributes[i].Name.StartsWith(startsWith))
					{
                    noToBeRemoved++;
				}
			}
				// When every attribute matches, the array becomes null rather than empty, matching
				// the state with no attributes.
				if (noToBeRemoved == xmlAttributes.Length)
			{
					xmlAttributes = null;
				}
				else if (noToBeRemoved != 0)
				{
					System.Xml.XmlAttribute[] t_xmlAttributes = xmlAttributes;
					xmlAttributes = new System.Xml.XmlAttribute[t_xmlAttributes.Length - noToBeRemoved];

					int j = 0;
					for (int i = 0; i < t_xmlAttributes.Length; i++)
					{
						if (!t_xmlAttributes[i].Name.StartsWith(startsWith))
						{
							xmlAttributes[j++] = t_xmlAttributes[i];
						}
				}
			}
		}
		}

		/// <summary>
		/// Run through the transientProperties collection and invoke what is specified with the
		/// name value pair.
		/// </summary>
		public static void SetProperties(object objectToModify, Hashtable properties)
		{
			if (objectToModify != null && properties != null)
			{
				foreach (object objectKey in properties.Keys)
				{
					// The cast runs before the is-string check, so a non-string key throws
					// InvalidCastException and the else branch never runs.
					string propertyName = (string)objectKey;
					object propertyValue = properties[propertyName];

					if (objectKey is string)
					{
						try
						{
							// SetProperty binding also needs instance and public flags; a property
							// that cannot be found raises MissingMethodException, which is logged
							// and does not stop the loop.
							objectToModify.GetType().InvokeMember(
								propertyName,
								System.Reflection.BindingFlags.SetProperty,
								null,
								objectToModify,
								new Object[] { propertyValue });
						}
						catch (System.MissingMethodException missingMethodException)
						{
							CafeLog.WriteMessage(LogType.Error, missingMethodException, "The property '" + propertyName + "' does not "
								+ "existing in the view '" + objectToModify.GetType().FullName + "' or has the wrong type.", false);
						}
					}
					else
					{
						CafeLog.WriteMessage(LogType.Error, "The property '" + propertyName +
							"' is not of type string.");
					}
				}
			}
		}
	}

	/// <summary>
	/// Describes everything that we need to know in order to build a windows
	/// grid column.
	/// </summary>
	public class ColumnDescriptor : ItemDescriptor
	{
		/// <summary>
		/// the column header
		/// </summary>
		protected string header;

		/// <summary>
		/// the header icon
		/// </summary>
		protected string headerIcon;

		/// <summary>
		/// the column width
		/// </summary>
		protected int columnWidth;

		/// <summary>
		/// the grid column position to appear at
		/// </summary>
		protected int columnIndex;

		/// <summary>
		/// Parameterless constructor, revert to defaults
		/// </summary>
		public ColumnDescriptor()
		{
			header = "";
			headerIcon = "";
			// -2 is the default width; the meaning of this value is left to the grid that reads
			// it.
			columnWidth = -2;
			columnIndex = 0;
		}

		/// <summary>
		/// General purpose constructor
		/// </summary>
		/// <param name="interfaceName"></param>
		/// <param name="propertyName"></param>
		/// <param name="header"></param>
		/// <param name="headerIcon"></param>
		/// <param name="columnWidth"></param>
		/// <param name="columnIndex"></param>
		public ColumnDescriptor(string interfaceName, string propertyName, string header, string headerIcon,
			int columnWidth, int columnIndex)
			: base(interfaceName, propertyName)
		{
			this.header = header;
			this.headerIcon = headerIcon;
			this.columnWidth = columnWidth;
			this.columnIndex = columnIndex;
		}

		/// <summary>
		/// Header Text
		/// </summary>
		public string Header
		{
			get { return this.header; }
			set { this.header = value; }
		}

		/// <summary>
		/// Header Icon
		/// </summary>
		public string HeaderIcon
		{
			get { return this.headerIcon; }
			set { this.headerIcon = value; }
		}

		/// <summary>
		/// Column Width
		/// </summary>
		public int ColumnWidth
		{
			get { return this.columnWidth; }
			set { this.columnWidth = value; }
		}

		/// <summary>
		/// The placement of the column in the Grid (Ascending)
		/// </summary>
		[XmlIgnore]
		public int ColumnIndex
		{
			get { return this.columnIndex; }
			set { this.columnIndex = value; }
		}
	}
}
