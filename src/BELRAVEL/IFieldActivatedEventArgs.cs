/*
 * Event data naming the newly active field and the one before it, settable from COM.
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL {

    [ComVisible(true)]
    [Guid("E58F6463-DBA8-447d-937D-8DA9B375EA30")]
    public interface IFieldActivatedEventArgs {
	BELRAVEL.Data.Xml.Configuration.IField ActiveField { get; set; }
	BELRAVEL.Data.Xml.Configuration.IField PreviousField { get; set; }

    }
}
