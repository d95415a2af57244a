/*
 * Event data naming the newly active page and the one before it, settable from COM.
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL {

    [ComVisible(true)]
    [Guid("B09649E0-08D1-48c5-8BE7-DDA767951801")]
    public interface IPageActivatedEventArgs {
	BELRAVEL.Data.Xml.Document.IPage ActivePage { get; set; }
	BELRAVEL.Data.Xml.Document.IPage PreviousPage { get; set; }

    }
}
