// Namespaces that using lines of this export name and whose types the files no longer call;
// declared here so that those lines compile.
namespace DrabeTix.PlugIn { }
namespace Nordaza.Scan.Extension.Interfaces { }
