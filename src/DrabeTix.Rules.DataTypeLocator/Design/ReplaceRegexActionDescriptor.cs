/*
 * Describes the regular-expression replace action for the norm editor, supplying its display name
 * and ReplaceRegexActionDesigner as the editing control, with no category or image.
 */
using System;
using DrabeTix.Data.Xml.Norm.Design;
using System.Drawing;

namespace DrabeTix.Rules.DataTypeLocator.Design {
	public class ReplaceRegexActionDescriptor : INormActionDescriptor {
		#region INormActionDescriptor Members

		public Type Designer {
			get { return typeof(ReplaceRegexActionDesigner); }
		}

		public string Name {
			get { return "Replace Regular Expression"; }
		}

		public string Category {
			get { return null; }
		}

		public Image Image {
			get {
				return null;
			}
		}

		#endregion
	
	}
}
