using System.Drawing;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Data.Xml.Schema;

// Written from their callers (the candidate proxies, the sample view and the field list): the
// document and field proxies of the client's views, whose fields show their state in color.
namespace DrabeTix.ArtClient
{
	/// <summary>
	/// A document of a candidate or sample as the views bind it.
	/// </summary>
	public class DocumentBindingViewProxy : DocumentBindingProxy<FieldBindingViewProxy, ImageBindingProxy>
	{
		public DocumentBindingViewProxy()
		{
		}

		public DocumentBindingViewProxy(DataSchema schema, Document document)
			: base(schema, document)
		{
		}
	}

	/// <summary>
	/// A field as the field list shows it: its state gives the color of its box.
	/// </summary>
	public class FieldBindingViewProxy : FieldBindingProxy
	{
		/// <summary>
		/// Red for an error or a rejected value, yellow for one still to be decided, green for a
		/// value that is taken; no color else.
		/// </summary>
		public Color StateBackColor
		{
			get
			{
				if (Field == null)
					return Color.Transparent;
				switch (Field.State)
				{
					case DataState.Error:
					case DataState.Reject:
						return Color.LightCoral;
					case DataState.Uncertain:
					case DataState.Unconfirmed:
						return Color.Khaki;
					case DataState.Ok:
					case DataState.Confirmed:
						return Color.PaleGreen;
					default:
						return Color.Transparent;
				}
			}
		}

		/// <summary>
		/// The color of text drawn on the state box.
		/// </summary>
		public Color StateForeColor
		{
			get { return SystemColors.ControlText; }
		}
	}
}
