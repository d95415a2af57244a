using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BELRAVEL.Data.Xml.Configuration.Repository
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="BELRAVEL.Repository.Configuration")]
	[System.Xml.Serialization.XmlRootAttribute("BELRAVEL.Repository.Configuration", IsNullable=false)]
	public class BELRAVELRepositoryConfiguration {
        /// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
		public Directory[] Directories
		{
			get { return this.directoriesField; }
			set { this.directoriesField = value; }
		}
        /// <remarks/>
		private Directory[] directoriesField;
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute()]
	public class Directory {
        /// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Path
		{
			get { return this.pathField; }
			set { this.pathField = value; }
		}
        /// <remarks/>
		private string pathField;
	}
}
