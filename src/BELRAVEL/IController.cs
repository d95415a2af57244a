/*
 * COM contract for driving data entry: it holds the document and configuration, moves between
 * pages and fields in first, previous, next and last order, refreshes the view and writes a
 * field's text value.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Data.Xml.Configuration;
using Lannevia.Features;
using Lannevia.Features.Entities;

namespace BELRAVEL {
    [ComVisible(true)]
    [Guid("9156C5E6-7CD2-45ee-8D44-9380AAFDF606")]
    public interface IController {
	BELRAVEL.Data.Xml.Document.IDocument Document { get; set; }

	BELRAVEL.Data.Xml.Document.IPage ActivePage { get; set; }

	void FirstPage();
	void PrevPage();
	void NextPage();
	void LastPage();

	BELRAVEL.Data.Xml.Configuration.IConfiguration Configuration { get; set; }

	BELRAVEL.Data.Xml.Configuration.IField ActiveField { get; set; }

	void FirstField();
	void PrevField();
	void NextField();
	void LastField();

	void RefreshPage();
	void RefreshField();

	void SetFieldValue(BELRAVEL.Data.Xml.Configuration.IField field, string textvalue);

	/// <summary>
	/// The adapter is hidden from COM, so only managed callers can reach it.
	/// </summary>
	[ComVisible(false)]
	BELRAVEL.IAdapter Adapter { get; set; }


    }
}
