/*
 * COM-visible data for a field value change (field, text, click flag), plus a second interface
 * hidden from COM that adds zones, lines and words.
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL {

    [ComVisible(true)]
    [Guid("F28553AF-CA9F-4fcd-A315-3C3C5EAC7AC9")]
    public interface IFieldValueChangedEventArgs {
	BELRAVEL.Data.Xml.Configuration.IField ActiveField { get; set; }
	string Value { get; set; }
		bool ChangedByClick { get; set; }
    }

    [ComVisible(false)]
    public interface IFieldValueChangedEventArgsEx {
	System.Drawing.Rectangle EnvelopingZone { get; }
	System.Drawing.Rectangle UserZone { get; }
	LineCollection Lines { get; }
	WordCollection Words { get; }
	WordCollection WordsClickOrder { get; }
    }
}
