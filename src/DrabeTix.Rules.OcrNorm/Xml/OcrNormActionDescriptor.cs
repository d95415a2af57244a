/*
 * Describes the OcrNorm sequence action to the norm designer: it is named "Sequence" in category
 * "OcrNorm", is edited with OcrNormActionControl, and has no image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Data.Xml.Norm.Design;

namespace DrabeTix.Rules.OcrNorm.Xml
{
	/// <summary>
	/// Summary description for MyActionDescriptor.
	/// </summary>
	public class OcrNormActionDescriptor : INormActionDescriptor
	{
		public Type Designer
		{
			get
			{
				return typeof(OcrNormActionControl);
			}
		}
		public string Name
		{
			get
			{
				return "Sequence";
			}
		}
		public string Category
		{
			get
			{
				return "OcrNorm";
			}
		}
		public Image Image
		{
			get
			{
				return  null;
			}
		}
	}
}
