/*
 * Extends NormSequenceDescriptor for PreparableNormSequence, overriding the editing control type
 * and using the sequence class's full type name as its Name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using DrabeTix.Data.Xml.Norm.Design;

namespace DrabeTix.Rules.DataTypeLocator.Design {
	public class PreparableNormSequenceDescriptor : NormSequenceDescriptor {

		#region NormSequenceDescriptor Members

		public override Type Designer {
			get { return typeof(PreparableNormSequenceDesigner); }
		}

		public override string Name {
			get { return typeof(PreparableNormSequence).FullName; }
		}

		#endregion

	}
}
