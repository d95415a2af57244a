// Namespaces that using lines of the field connector name and whose types it does not call;
// declared here so that those lines compile.
namespace DrabeTix.Data.Xml.Design.Properties { }
namespace BELRAVEL.Normalization { }
