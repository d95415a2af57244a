/*
 * Extra event data, hidden from COM, giving an index, a count and an AutoFill flag.
 */
using System;
using System.Runtime.InteropServices;
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL {
    [ComVisible(false)]
    public interface IMultiFieldValueChangedEventArgs {
	int Index { get; }
	int Count { get; }

	bool ChangedByAutoFill { get; }
    }
}
