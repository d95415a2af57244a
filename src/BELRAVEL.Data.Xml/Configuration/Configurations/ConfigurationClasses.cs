using System;
using System.Xml.Serialization;
using System.IO;

namespace BELRAVEL.Data.Xml.Configuration.Configurations
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlRootAttribute("BELRAVEL.Configurations.Configuration", IsNullable = false)]
	[System.Xml.Serialization.XmlTypeAttribute("BELRAVEL.Configurations.Configuration")]
	public class BELRAVELConfigurationsConfiguration
	{
		private Directory[] directoriesField;

		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
		public Directory[] Directories
		{
			get
			{
				return this.directoriesField;
			}
			set
			{
				this.directoriesField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute()]
	public class Directory
	{
		private string pathField;

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Path
		{
			get
			{
				return this.pathField;
			}
			set
			{
				this.pathField = value;
			}
		}
	}
}
