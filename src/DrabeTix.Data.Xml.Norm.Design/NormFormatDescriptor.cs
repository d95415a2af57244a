/*
 * Supplies fixed INormActionDescriptor values for the format action: designer type
 * NormFormatDesigner, name "Format", a null category and the flag_red resource image.
 */
using System;
using System.Drawing;
using DrabeTix.Data.Xml.Norm.Design.Properties;

namespace DrabeTix.Data.Xml.Norm.Design
{
	internal class NormFormatDescriptor : INormActionDescriptor
	{
		public virtual Type Designer
		{
			get { return typeof(NormFormatDesigner); }
		}

		public virtual string Name
		{
			get { return "Format"; }
		}

		public virtual string Category
		{
			get { return null; }
		}

		public virtual Image Image
		{
			get { return Resources.flag_red; }
		}
	}
}
