/*
 * Defines event data carrying one NormSequence, and a descriptor with fixed INormActionDescriptor
 * values: designer NormSequenceDesigner, name "Sequence", a null category and the gear resource
 * image.
 */
using System;
using System.Drawing;
using DrabeTix.Data.Xml.Norm.Design.Properties;

namespace DrabeTix.Data.Xml.Norm.Design
{
	public class SequenceEventArgs : EventArgs
	{
		private NormSequence sequence;

		/// <summary>
		/// The sequence is fixed at construction, since the property has no setter.
		/// </summary>
		public SequenceEventArgs(NormSequence sequence)
		{
			this.sequence = sequence;
		}

		public NormSequence Sequence
		{
			get { return sequence; }
		}
	}

	public class NormSequenceDescriptor : INormActionDescriptor
	{
		public virtual Type Designer
		{
			get { return typeof(NormSequenceDesigner); }
		}

		public virtual string Name
		{
			get { return "Sequence"; }			
		}

		public virtual string Category
		{
			get { return null; }
		}

		public virtual Image Image
		{
			get { return Resources.gear; }
		}
	}
}
