/*
 * Signature for handlers told that the controller's configuration changed.
 */
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL {
    public delegate void ConfigurationChangedEventHandler(IController sender, IConfigurationChangedEventArgs e);
}
