using System;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// The type of an indexing field: its value type, the control that edits a value, its display
	/// settings and the constraint its values must meet (FieldTypeAbstract holds the common part).
	/// </summary>
	public interface IFieldType
	{
		Type DataType { get; }
		Control CreateIndexingControl(object initialValue);
		object ReadIndexingValue(Control control);
		void UpdateControl(Control control, object value);
		IConstraint Constraint { get; set; }
		void Serialize(IConfigNode node);
		void Deserialize(IConfigNode node);
		string DisplayName { get; }
		int Precision { get; set; }
		int Scale { get; set; }
		string Unit { get; set; }
		bool ReadOnly { get; set; }
		bool Visible { get; set; }
		bool SkipFocus { get; set; }
		bool Mandatory { get; set; }
		bool ValueChanged { get; set; }
		void Reset();
		void Configure(Control parent);
	}

	/// <summary>
	/// A rule that the values of a field must meet, kept in the field type's configuration.
	/// </summary>
	public interface IConstraint
	{
		void Serialize(IConfigNode node);
		void Deserialize(IConfigNode node);
	}

	/// <summary>
	/// A field's zone on the page (left, top, right, bottom).
	/// </summary>
	public struct Rect
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// <summary>
	/// The image format of a field's zone image: Auto is JPEG for more than one bit per sample,
	/// else TIFF.
	/// </summary>
	public enum ZoneEncoding
	{
		Auto,
		Jpg,
		Tif,
	}
}

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// A control of the indexing mask that tells the mask renderer how to lay it out.
	/// </summary>
	interface IGetRenderingInfo
	{
		RenderingInfo RenderingInfo { get; }
	}
}

namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// How the document scripts of a selection run, from the scripts that the document fields have:
	/// a selection script alone (Version9) runs on single documents and on documents whose init
	/// scripts have not run; an initialize script alone (Version10_Fast) runs no selection script;
	/// both (Version10_Full) run it always.
	/// </summary>
	[System.Flags]
	public enum EScriptMode
	{
		Off = 0,
		Version9 = 1,
		Version10_Fast = 2,
		Version10_Full = Version9 | Version10_Fast,
	}
}
