/*
 * A boolean field stored as text in its XML node, with class attribute "boolType". Values are
 * written as bool.ToString(), giving "True" or "False", and read back with Boolean.Parse.
 */
using System;
using System.Drawing;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for Bool.
	/// </summary>
	[XmlName("boolType")]
	[FieldParameter(XmlName="boolType")]
	public class Bool : Field
	{
		private const string XMLNAME = "boolType";

		//valid first elements that element value sequence can have
		private static string [] sequence = new string[] 
		{
			"value", "zone", "sources", "annotations", "alternatives", "rawValue"
		};

		public Bool(DataPool dataPool, string name) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
		}

		public Bool(DataPool dataPool, string name, bool value ) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
			this.Value = value.ToString();
		}

		public Bool(DataPool dataPool,string name,string value) : this(dataPool,name)
		{	
			this.Value = value;
		}

		public Bool(DataPool dataPool,string name,string value,Rectangle zone) : this(dataPool,name,value)
		{
			this.Zone = zone;
		}

		public Bool(DataPool dataPool,string name,bool value,Rectangle zone) : this(dataPool,name,value)
		{
			this.Zone = zone;
		}


		/// <summary>
		/// Wraps an existing node as it is, without setting the class attribute or changing the
		/// value.
		/// </summary>
		public Bool(DataPool dataPool,XmlNode xmlNode) : base(dataPool,xmlNode)
		{
		}

		public override string Value
		{
			get
			{
				return base.Value;
			}

			// Boolean.Parse accepts only "true" or "false" in any case, with surrounding white
			// space, and throws on anything else. The parsed value is written again through
			// SetValue, so text set here is always stored as "True" or "False".
			set
			{
				bool doubleValue = Boolean.Parse (value);
				this.SetValue(doubleValue);
			}
		}

		public virtual void SetValue(bool b)
		{
			base.Value = b.ToString();
		}

		public virtual bool GetValue()
		{
			return (bool) this;
		}

		/// <summary>
		/// The stored text is parsed on each conversion, so a node loaded with text other than true
		/// or false throws here.
		/// </summary>
		public static implicit operator bool (Bool b)
		{
			return Boolean.Parse(b.Value);
		}
	}
}
