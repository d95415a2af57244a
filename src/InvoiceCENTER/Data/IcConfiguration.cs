using System;
using System.Collections.Specialized;
using System.Net.Sockets;
using System.Data.SqlClient;
// Use name space for XML access
using System.Xml;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Sitemap;

namespace InvoiceCENTER.Data
{
	/// <summary>
	/// Settings come from two documents: config1 holds the preferred values and config2 is searched
	/// only when config1 has no matching node.
	/// </summary>
	public class IcConfiguration
	{
		/// <summary>
		/// Static and shared by every instance, so whichever subclass constructor ran last decides
		/// what the static lookups read.
		/// </summary>
		protected static XmlDocument config1,config2;

		// define static strings for table e g. IcConfiguration.CountryLegal
		static private string conf="configuration", xml="xml";
		public  static string CountryLegal="CountryLegal";
		// define a table of configuration parameters to retrieve
		private string[] ParamTable={CountryLegal,conf,xml,"//component[@name='Application']/setting[@name='CountryLegal']/text()"};
		/// <summary>
		/// Offsets from a key's index into its group in ParamTable.
		/// </summary>
		private int Object=1,Type=2,Access=3;

		protected ListDictionary mConfigurationData = new ListDictionary();

		public IcConfiguration()
		{
		}

		public IcConfiguration(ListDictionary ConfigurationData)
		{
			mConfigurationData = ConfigurationData;
		}

		//
		// Constructor and methodm for reading from file (i.e. not from process)
		// it has only one config file level.
		//

		public string GetValue(string ParamName)
		{
			// search in list the parameter
			int Idx=Array.IndexOf(ParamTable,ParamName);

			// is it a proper XML access type object		
			if (Idx>=0 && ParamTable[Idx+Type]==xml)
			{
				// get access to untyped document
				XmlDocument xmlDoc=(XmlDocument)mConfigurationData[ParamTable[Idx+Object]];

				// select the relevant node depending on object name
				XmlNode Node=xmlDoc.SelectSingleNode(ParamTable[Idx+Access]);

				// if node exist return node value text
				if (Node!=null) return Node.Value;
			}
			// in case of no value found return empty string
			return "";
		}
		// end of GetValue

		//
		// New implementation of access function:
		//   configuration.xml must exist
		//   preference setting is in config1
		//   config2 is optional (if not exit, config1 in inherited)
		//

		public static string GetValue(string fldname, string type, string setting)
		{
			// The names are pasted into the XPath as they are, so a name containing an apostrophe
			// breaks the query.
			string str = "/components/component[@name='"+fldname+"' and @type='"+type+"']/setting[@name='"+setting+"']";
			XmlNode node1 = config1.SelectSingleNode( str );
			// A null config1 throws here, and so does a null config2 when config1 has no match. A
			// setting missing from both documents makes the following line throw.
			XmlNode node = (node1!=null)?node1:config2.SelectSingleNode( str );
			return node.InnerText;
		}

		public static string GetValue(string fldname, string setting)
		{
			string str="/components/component[@name='"+fldname+"']/setting[@name='"+setting+"']";
			XmlNode node1 = config1.SelectSingleNode( str );
			XmlNode node = (node1!=null)?node1:config2.SelectSingleNode( str );
			return node.InnerText;
		}

		public static XmlNode GetNode(string fldname, string type)
		{
			string str = "/components/component[@name='"+fldname+"' and @type='"+type+"']";
			XmlNode node1 = config1.SelectSingleNode( str );
			XmlNode node = (node1!=null)?node1:config2.SelectSingleNode( str );
			return node;
		}

		public static string GetAttrib(string fldname, string setting, string attrib)
		{
			string str = "/components/component[@name='"+fldname+"']/setting[@name='"+setting+"']";
			XmlNode node1 = config1.SelectSingleNode( str );
			XmlNode node = (node1!=null)?node1:config2.SelectSingleNode( str );
			// Throws when the attribute is not on the chosen node. A node found in config1 is used
			// even if only config2 has the attribute.
			return node.Attributes[attrib].Value;
		}

		public static XmlDocument xmldoc1
		{
			get
			{
				return config1;
			}
		}

		public static XmlDocument xmldoc2
		{
			get
			{
				return config2;
			}
		}
		//
		// end of new implementation of access function:
		//

		public ListDictionary ConfigurationData
		{
			get
			{
				return mConfigurationData;
			}
		}

		/// <summary>
		/// Each byte becomes the char with the same code, so only single-byte text in the 0-255
		/// range survives. For example, 0xE9 becomes 'é', but multi-byte UTF-8 sequences come out
		/// as several separate chars.
		/// </summary>
		protected static string ConvertByteToString(Byte[] ba)
		{
			char[] cbuf = new char[ba.Length];
			for(int i=0; i< ba.Length; i++)
			{
				cbuf[i] = (char)ba[i];
			}
			return new string(cbuf);
		}

	}
}
