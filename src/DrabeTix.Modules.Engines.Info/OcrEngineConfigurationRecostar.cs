using System;

namespace DrabeTix.Modules.Engines.Info {
    /// <summary>
    /// Configuration of the RecoStar engine's projects. Its callers (the image transformer's
    /// editor) take the language migration of the base and dispose of it after use; it holds
    /// nothing to release.
    /// </summary>
    public class OcrEngineConfigurationRecostar : OcrEngineConfiguration, IDisposable {
        public OcrEngineConfigurationRecostar() { }

        public void Dispose() { }
    }
}
