namespace InvoiceCENTER.Data
{
	using System;
	using System.Xml;

	/// <summary>
	/// This is a declaration class for field parameters which shall be setteble by a user interface directly.
	/// </summary>
	/// <example>
	///		Parameters only you can change by this:
	///		<list type="bullet">
	///			<item><code>BIC</code> code ==> BIC part of the inv-1001 code</item>
	///			<item><code>countryLegal</code> code ==> ld 1101</item>
	///			<item><code>languages</code> code ==> language subset you want to use for deviced the language[s] of an invoice</item>
	///			<item><code>maxPositions</code> code ==> maximum invoice positions an invoice can have</item>
	///			<item><code>listTesseract</code> code ==> ranking of tesseract version usage</item>
	///			<item><code>listknowledgeProvider</code> code ==> choice of knowledge providers</item>
	///			<item><code>kundennrOnlyNum</code> code ==> Are customernumbers allways full numerical?</item>
	///			<item><code>proveMode</code> code ==> Do you want to process in prove mode. Means have attributes "field", "reg", "stamm" ... for each field, with evaluation informations</item>
	///		</list></example>
	public class IcFldPar
	{
		/// <summary>
		/// defines a dictionary which holds all the registered objects.
		/// </summary>
		protected System.Collections.Specialized.ListDictionary ConfigurationData;
		protected XmlDocument ipj;
		protected XmlDocument conf;
		protected string selectedCultPath;
		/// <summary>
		/// Only read through AllCultures. This class never fills it, so it stays null unless set
		/// elsewhere.
		/// </summary>
		protected string[] allCultures;
		#region internal field parameter pathes
		private string CountryLegalPath = "//component[@name='Application']/setting[@name='CountryLegal']/text()";
		#endregion

		/// <summary>
		/// base constructor without arguments
		/// </summary>
		public IcFldPar()
		{}

		/// <summary>
		/// constructor which sets the ConfigurationData dictionary
		/// </summary>
		/// <param name="ConfigurationData">the neccessary configuration data</param>
		public IcFldPar(System.Collections.Specialized.ListDictionary ConfigurationData) { this.ConfigurationData = ConfigurationData; }


		/// <summary>
		/// Method to initialize the default access to the typical configuration data "ipj" and "conf".
		/// </summary>
		protected void Init()
		{
			// Both entries must be XmlDocument objects under the keys "ipj" and "conf". A missing
			// key gives null. ConfigurationData has to be set first, through the constructor that
			// takes the dictionary.
			ipj = (XmlDocument) ConfigurationData["ipj"];
			conf = (XmlDocument) ConfigurationData["conf"];
		}
		#region getter and setter methods
		/// <summary>
		/// method to read out from a xml file the element value at specified path
		/// </summary>
		/// <param name="doc">the xml file representation</param>
		/// <param name="path">the path to the element</param>
		/// <returns>the element value</returns>
		protected string readXMLelementValue(XmlDocument doc, string path) 
		{ 	
			if (doc == null)
				return "";
			// A missing node reads as an empty string, so a missing setting and an empty one look
			// the same.
			XmlNode knode = doc.SelectSingleNode(path);
			if (knode != null)
				return knode.Value;
			else
				return "";
		}


		/// <summary>
		/// method to write into a xml file the element value at specified path
		/// </summary>
		/// <param name="doc">the xml file representation</param>
		/// <param name="path">the path to the element</param>
		/// <param name="val">the new element value</param>
		protected void writeXMLelementValue(XmlDocument doc, string val, string path) 
		{ 	
			if (doc == null)
				return;
			// A missing document is ignored, but a path that matches nothing throws
			// NullReferenceException.
			doc.SelectSingleNode(path).Value = val;
		}


		/// <summary>
		/// special method to read a string list which is held in one single element
		/// of a xml document. Elements of the list are divided by whitespace charactes.
		/// </summary>
		protected string[] readStringList(XmlDocument doc, string path) 
		{ 
			if (doc == null)
				return new string[0];
			// use xpath query to get access to the element
			XmlNode knode = doc.SelectSingleNode(path);
			// A missing document or node gives an empty array, not null.
			if (knode == null)
				return new string[0];
			// split the value of the element at whitespaces
			string[] list_str = knode.Value.Split(new char[] {' '});
			// remove empty classes of the splitted string
			System.Collections.ArrayList al = new System.Collections.ArrayList();
			// remove empty strings
			foreach (string i in list_str)
				if (i != "")
					al.Add(i);
			// Empty tokens from repeated spaces are dropped, so "de  en " gives two entries, de
			// and en.
			return (string[]) al.ToArray(typeof(string));
		}


		/// <summary>
		/// special method to read a string list which is held in elements of the same xpath
		/// of a xml document. 
		/// </summary>
		/// <param name="path">xpath query string for reading the element value list</param>
		protected string[] readElementList(XmlDocument doc, string path) 
		{ 
			if (doc == null)
				return new string[0];
			// use xpath query to get access to the element
			XmlNodeList temp = doc.SelectNodes(path);
			// fill the list with the element values
			string[] list = new string[temp.Count];
			// Each node's Value is read directly, so the path should select text or attribute
			// nodes. Element nodes return null.
			for (int i = 0; i < list.Length; i++)
				list[i] = temp[i].Value;
			return list;
		}


		/// <summary>
		/// special method to write a string list which is held in one single element
		/// of a xml document. Elements of the list are divided by whitespace charactes.
		/// </summary>
		/// <param name="doc">the xml file representation</param>
		/// <param name="Strings">the list variable to write out</param>
		/// <param name="path">the xpath to the node element which holds the list</param>
		protected void writeStringList(XmlDocument doc, string[] Strings, string path) 
		{ 
			if (doc == null)
				return;
			XmlNode knode = doc.SelectSingleNode(path);
			// creating one single string from the string list with whitespaces in between
			string listcont = "";
			// Each entry is followed by a space, so the stored text has a trailing space, e.g. "de
			// en ". readStringList drops it when reading back.
			foreach(string b in Strings) 
				listcont += b + " ";
			// write the list to a new element node
			knode.Value = listcont;
		}


		/// <summary>
		/// special method to write a string list which is held in one single element
		/// of a xml document. Here every element of the list is held in a single xml element. 
		/// Therefore the first one will be used as template node.
		/// </summary>
		/// <param name="doc">the xml file representation</param>
		/// <param name="Strings">the list variable to write out</param>
		/// <param name="path">the xpath to the node element which holds the list</param>
		protected void writeElementList(XmlDocument doc, string[] Strings, string path) 
		{ 
			if (doc == null)
				return;
			// read out the xml data file (config file)
			XmlNode knode = doc.SelectSingleNode(path);
			// get the first node from the element list which shall be overridden
			XmlNode template = knode.SelectSingleNode("./*[1]").Clone();
			// get the inner text of that node
			XmlNode ntext = template.SelectSingleNode("./text()");
			// removing all childs from the element node where the list will be stored
			foreach (XmlNode child in knode.SelectNodes("./*"))
				knode.RemoveChild(child);
			// here write the selected languages into the xml (new childs of element interested_prn)
			foreach(string b in Strings)
			{
				// ntext belongs to the template, so every appended clone gets the current string.
				// The template has to carry a text node for this to work.
				ntext.Value = b;
				knode.AppendChild(template.Clone());
			}
		}
		#endregion
		#region properties
		/// <summary>
		/// the property of selected cultures
		/// </summary>
		public string[] SelectedCultures
		{
			// selectedCultPath is not set in this class. While it is null, SelectSingleNode
			// throws.
			get { return readStringList(conf, selectedCultPath); }
			set { writeStringList(conf, value, selectedCultPath); }
		}


		/// <summary>
		/// the property of all cultures
		/// </summary>
		public string[] AllCultures { get { return allCultures; } }


		/// <summary>
		/// the property of the defined legal country code (iso 3166-3)
		/// </summary>
		public string CountryLegal
		{
			// A missing conf document reads as an empty string here. The setter ignores a missing
			// document.
			get { return readXMLelementValue(conf, CountryLegalPath); }
			set { writeXMLelementValue(conf, value, CountryLegalPath); }
		}
		#endregion
	}
}
