// Stand-in for the address recognition engine's .NET wrapper (native engine, not served by any
// registry). The application data creates one per application and disposes of it; no address is
// recognised here.
using System;

namespace CaptureEngines.AddressRecognitionEngine
{
    public class AddressEngineCS : IDisposable
    {
        public string ConfigPath { get; }
        public int CacheSize { get; }

        public AddressEngineCS(string configPath, int cacheSize)
        {
            ConfigPath = configPath;
            CacheSize = cacheSize;
        }

        public void Dispose()
        {
        }
    }
}
