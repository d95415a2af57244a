using DrabeTix.Runtime;
using DrabeTix.SnapMatch.Engine;

namespace DrabeTix.Modules.SnapMatch
{
    // Not in the first commit: the part of the module that the runtime's component pool joins,
    // its settings (the sitemap's "settings" element, read as the engine's Parameters) and its
    // end, and the engine it holds.
    [ComponentSettings(typeof(Parameters))]
    [ComponentDesigner("DrabeTix.Modules.SnapMatch.Design.Editor", "DrabeTix.Modules.SnapMatch.Design.dll")]
    public partial class SnapMatchTransformer : IConfigurable2<Parameters>, ITerminable
    {
        private SnapMatchTransformerEngine transformerEngine;
    }
}
