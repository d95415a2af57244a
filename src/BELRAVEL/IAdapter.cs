/*
 * Contract for the display side of the controller: overlay colors and opacity, the active page and
 * field, text-grouping tolerances, mouse and editor settings, and data-type extraction.
 */
using System.Drawing;
using BELRAVEL;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Data.Xml.Configuration;
using Lannevia.Features;
using Lannevia.Features.Entities;

namespace BELRAVEL {
    public interface IAdapter {

	//
	// Properties
	//

	int Opacity { get; set; }

	Color DataTypeColor { get; set; }

	Color SelectedColor { get; set; }

	Color SelectColor { get; set; }

	BELRAVEL.INavigator Navigator { get; }

	TextOrderStyle TextOrder { get; set; }

	MouseGestures MouseGestures { get; set; }

	int LineSpaceTolerance { get; set; }

	int WordSpaceTolerance { get; set; }

	int BoxBorder { get; set; }

	/// <summary>
	/// ActivePage here is the concrete Page class, while IController exposes it as IPage.
	/// </summary>
	BELRAVEL.Data.Xml.Document.Page ActivePage { get; set; }

	BELRAVEL.Data.Xml.Configuration.IField ActiveField { get; set; }

	BELRAVEL.Imaging.Image Image { get; }

	Font EditorFont { get; set; }

	bool AutoEditMode { get; set; }

	bool FormatEditText { get; set; }

	void ShowEditor();

	Size EditorDistanceToCursor { get; set; }

	object Invoke(string method, object args);

	bool JumpToSelectedDataType { get; set; }

	int PAWAfterMouseMove { get; set; }

	bool EnableTextSelection { get; set; }

	/// <summary>
	/// This method and FormatText have the same signatures as the two IDataTypeCollector methods.
	/// </summary>
	string[] GetDataTypeValues(IPage page, BELRAVEL.Data.Xml.Configuration.IDataType[] dataTypes);

	string FormatText(string text, BELRAVEL.Data.Xml.Configuration.IField field);

    }




}
