/*
 * Event data for field activation: a Handled flag and a settable direction, Next (0) or Previous
 * (1).
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL {
    [ComVisible(true)]
    [Guid("120A42C5-312A-42FC-BF6B-BDFA0420D7C2")]
    public interface IFieldActivatingEventArgs {
	bool Handled { get; set; }
	FieldActivatingDirection Direction { get; set; }
    }

    [ComVisible(true)]
    [Guid("92704094-13AB-4DC9-A1F6-BF55DA57121E")]
    public enum FieldActivatingDirection {
	Next,
	Previous
    };
}
