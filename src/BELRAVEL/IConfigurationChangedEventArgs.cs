/*
 * Event data holding the configuration now active and the one it replaced, both settable and
 * visible to COM.
 */
using System;
using System.Runtime.InteropServices;

namespace BELRAVEL {

    [ComVisible(true)]
    [Guid("F051DCF7-9435-41ec-9AA9-EFE3D2CAE56E")]
    public interface IConfigurationChangedEventArgs {
	BELRAVEL.Data.Xml.Configuration.IConfiguration ActiveConfiguration { get; set; }
	BELRAVEL.Data.Xml.Configuration.IConfiguration PreviousConfiguration { get; set; }
    }
}
