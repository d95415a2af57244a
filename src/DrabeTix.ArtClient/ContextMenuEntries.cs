using System;

// Written from its callers (MenuItemCreator, the context menu expander, the views and the design's
// image editors): the groups of entries a view's context menu offers.
namespace DrabeTix.ArtClient
{
	[Flags]
	public enum ContextMenuEntries
	{
		None = 0,
		Fields = 1 << 0,
		Sources = 1 << 1,
		Candidates = 1 << 2,
		Table = 1 << 3,
		ShowSample = 1 << 4,
		Save = 1 << 5,
		SaveAndGoNext = 1 << 6,
		ArtResultExtensions = 1 << 7,
		PixelAreaEntries = 1 << 8,
		PixelDrawLineEntries = 1 << 9,
		PixelDeleteEntries = 1 << 10,
		PixelSaveAsTraining = 1 << 11,
		PixelSaveAsValidation = 1 << 12,
		PixelSaveAsModifiedRes = 1 << 13,

		/// <summary>The entries every image editor shows: fields, images and table rows.</summary>
		CommonImageEditorEntries = Fields | Sources | Table,

		All = Fields | Sources | Candidates | Table | ShowSample | Save | SaveAndGoNext
	}
}
