// Namespaces that using lines of the client name and whose types the files no longer call;
// declared here so that those lines compile.
namespace DrabeTix.Exceptions { }
