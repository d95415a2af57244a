// Stand-in for img.dll, the native image handling toolkit of the product, which no registry
// serves. The runtime only looks for the file and reads its file version before loading it.
using System.Reflection;

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
