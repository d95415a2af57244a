/*
 * Wraps an annotation element that holds a key in its "key" attribute and a value as its element
 * text. A nested debugger proxy shows the key, the value and the raw XML.
 */
using System.Diagnostics;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for Annotation.
	/// </summary>
	[XmlName("annotation")]
	[DebuggerTypeProxy(typeof(AnnotationDebugView))]
	public class Annotation : DataNode
	{
		private const string XMLNAME = "annotation";

		public Annotation(DataPool dataPool,string key) : base(dataPool,XMLNAME)
		{	
			this.SetAttribute("key", key);
		}

		public Annotation(DataPool dataPool,string key,string value) : base(dataPool,XMLNAME)
		{
			this.SetAttribute("key", key);
			this.Text = value;
		}

		public Annotation(DataPool dataPool,System.Xml.XmlNode xmlNode) : base(dataPool,xmlNode)
		{
		}

		public string Key
		{
			get { return this.GetAttribute("key"); }
		}

		public override string Value
		{
			get { return this.Text; }
			set {
					// The comparison is made before the text is overwritten. The notification then
					// fires only when change notification is on and the new text differs, so
					// assigning the same text raises nothing.
					bool doFire = IsPropertyChanged && Text != value;
					this.Text = value;
					if (doFire) NotifyPropertyChanged("Value");
				}
		}

		/// <summary>
		/// Shown by the debugger in place of the annotation. Its Value setter writes through the
		/// annotation's own setter, so an edit made in the debugger also raises the change
		/// notification.
		/// </summary>
		private class AnnotationDebugView
		{
			private Annotation annotation;

			public AnnotationDebugView(Annotation annotation)
			{
				this.annotation = annotation;
			}

			public string Key
			{
				get { return annotation.Key; }
			}

			public string Value
			{
				get { return annotation.Value; }
				set { annotation.Value = value; }
			}

			public string OuterXml
			{
				get { return this.annotation.InnerXmlNode.OuterXml; }
			}
		}
	}
}
