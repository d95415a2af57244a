/*
 * Describes the norm-and-locate sequence for the norm editor by naming it and returning
 * NormLocateNormSequenceDesigner as its editing control; it supplies no category and no image.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using DrabeTix.Data.Xml.Norm.Design;

namespace DrabeTix.Rules.DataTypeLocator.Design {

	public class NormLocateNormSequenceDescriptor : INormActionDescriptor {

		#region INormActionDescriptor Members

		public Type Designer {
			get { return typeof(NormLocateNormSequenceDesigner); }
		}

		public string Name {
			get { return "Norm & Locate Sequence"; }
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
