/*
 * Wrapper types pair a display label with an id or domain object, and each overrides ToString to
 * return the text shown for the item. NormSequenceProxy returns empty strings while it holds no
 * sequence, and FieldValidatingEventArgs carries a flag that handlers can change.
 */
using System.Windows.Forms;
using DrabeTix.Data.Xml.Norm;

namespace DalmeVia.Common
{
	public class NormSequenceProxy
	{
		/// <summary>
		/// Leaves NormSequence null, so ToString and GetNormId return empty strings until it is
		/// set.
		/// </summary>
		public NormSequenceProxy() { }
		public NormSequenceProxy(NormSequence normSequence)
		{
			NormSequence = normSequence;
		}
		public NormSequence NormSequence { get; set; }
		public override string ToString()
		{
			if (NormSequence == null)
			{
				return string.Empty;
			}
			return NormSequence.Name;
		}
		public string GetNormId()
		{
			if (NormSequence == null)
			{
				return string.Empty;
			}
			return NormSequence.Id;
		}
	}

	public class ControlListItem
	{
		public string Label { get; set; } = string.Empty;
		public ControlType Type { get; set; }
		public ControlListItem(string label, ControlType type)
		{
			Label = label;
			Type = type;
		}
		public override string ToString()
		{
			return Label;
		}
	}
	public class MethodListItem
	{
		public string MethodId { get; set; } = string.Empty;
		public string Label { get; set; } = string.Empty;

		/// <summary>
		/// Copies the name and id once, so later changes to the practice are not reflected; a null
		/// practice throws here.
		/// </summary>
		public MethodListItem(Practice practice)
		{
			Label = practice.Name;
			MethodId = practice.Id;
		}
		public MethodListItem(string label, string methodId)
		{
			Label = label;
			MethodId = methodId;
		}
		public override string ToString()
		{
			return Label;
		}
	}
	public class FieldValidatingEventArgs : System.EventArgs
	{
		/// <summary>
		/// Seeds RemoveField, which handlers may then overwrite before the raiser reads it.
		/// </summary>
		public FieldValidatingEventArgs(bool initial)
		{
			RemoveField = initial;
		}

		public bool RemoveField { get; set; }
	}

}
