using System;

namespace AlraVia.Cafe.Controls
{
	/// <summary>Whether a bound control may change its attribute.</summary>
	public enum AttributeControlBindingAccessibility { ReadWrite, ReadOnly, ReadOnlyForMulti }

	/// <summary>How a text box writes an empty text back to its attribute.</summary>
	[Flags]
	public enum AttributeTextBoxBindingMode
	{
		None = 0x0,
		NullOnEmptyString = 0x1,
		NullAndEmptyEquivalent = 0x2,
		PlainText = 0x4
	}
}
