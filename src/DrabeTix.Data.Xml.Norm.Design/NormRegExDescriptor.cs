/*
 * Supplies fixed INormActionDescriptor values: designer NormRegExDesigner, name "Regular
 * Expression", a null category and the scroll resource image; each property is virtual, so a
 * subclass may override it.
 */
using System;
using System.Drawing;
using DrabeTix.Data.Xml.Norm.Design.Properties;

namespace DrabeTix.Data.Xml.Norm.Design
{
	public class NormRegExDescriptor : INormActionDescriptor
	{
		public virtual Type Designer
		{
			get { return typeof(NormRegExDesigner); }
		}

		public virtual string Name
		{
			get { return "Regular Expression"; }
		}

		public virtual string Category
		{
			get { return null; }
		}

		public virtual Image Image
		{
			get { return Resources.scroll; }
		}
	}
}
