/*
 * Loads an application resource dictionary found at a local path within the given assembly.
 */
using System.Reflection;

namespace Lorvidex.Services
{
    public interface IResourceLoaderService
    {
        void LoadApplicationResourceDictionary(string localPath, Assembly assembly);
    }
}
