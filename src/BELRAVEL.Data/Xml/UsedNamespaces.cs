// Namespaces that using lines of this library name and whose types the files no longer call;
// declared here so that those lines compile.
namespace BELRAVEL.Xml { }
