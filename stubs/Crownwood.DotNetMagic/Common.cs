// Stand-in for Crownwood.DotNetMagic (Common and Forms namespaces): the visual style enumeration
// and the themed form base class. No registry serves the library; members are the ones the suite calls.
namespace Crownwood.DotNetMagic.Common
{
    /// <summary>Look of the controls; the stand-in draws every style the same plain way.</summary>
    public enum VisualStyle { IDE2005, Office2003, Office2007Blue, Plain, IDE }
}

namespace Crownwood.DotNetMagic.Forms
{
    using Crownwood.DotNetMagic.Common;

    /// <summary>A Form that remembers a visual style; the chrome stays the system one.</summary>
    public class DotNetMagicForm : System.Windows.Forms.Form
    {
        public VisualStyle Style { get; set; }
        public bool ApplyStyleToChrome { get; set; }
    }
}
