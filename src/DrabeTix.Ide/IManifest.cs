/*
 * Describes a plugin: its identity, declared extensions and published points, configuration, and
 * the means to create its executable object.
 */
using System;
using System.Collections;
using System.Xml;

namespace DrabeTix.Ide
{

	public interface IManifest
	{
    object CreateExecutableExtension();
    object CreateExecutableExtensionEx();
    string PluginName   { get; }
    bool ImplementsExtension(string plugin, string extension);
    string Assembly     { get; }
    ArrayList GetAllExtensions();
    IExtension GetExtension(string plugin, string extension);
    bool IsRunning { get; }
    ArrayList GetAllExtensionPoints();
    XmlNode Configuration { get; } 
    string Version { get; }
    IConfigurator GetConfigurator();
    TimeSpan InitializeTimeSpan { get; set; }
	}
}
