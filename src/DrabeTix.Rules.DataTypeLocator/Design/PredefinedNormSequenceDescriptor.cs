/*
 * Describes the predefined norm sequence for the norm editor, giving its display name and
 * PredefinedNormSequenceDesigner, a control that shows the sequence's description, with no
 * category or image.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using DrabeTix.Data.Xml.Norm.Design;

namespace DrabeTix.Rules.DataTypeLocator.Design {
	
	public class PredefinedNormSequenceDescriptor : INormActionDescriptor {

		#region INormActionDescriptor Members

		public Type Designer {
			get { return typeof(PredefinedNormSequenceDesigner); }
		}

		public string Name {
			get { return "Predefined"; }
		}

		public string Category {
			get {
				return null;
			}
		}

		public Image Image {
			get {
				return null;
			}
		}

		#endregion

	}
}
