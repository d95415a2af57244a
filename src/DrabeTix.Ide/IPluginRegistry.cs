/*
 * Finds plugin manifests by plugin name or implemented extension.
 */
using System.Collections;

namespace DrabeTix.Ide
{
	public interface IPluginRegistry
	{
    ArrayList GetManifestsFor(string plugin, string extension);
    ArrayList GetAllManifests();
    IManifest GetManifest (string plugin);
    string PluginDirectory { get; }

	}
}
