// Namespaces that using lines of this connector name and whose types the files no longer call;
// declared here so that those lines compile.
namespace DrabeTix.Runtime.HotFolders.Library.LogInfo { }
namespace DrabeTix.Runtime.HotFolders.Library.Serialization { }
