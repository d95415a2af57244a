// Namespaces that using lines of the train command name and whose types it does not call;
// declared here so that those lines compile.
namespace DrabeTix.Art.Design.Providers { }
namespace DrabeTix.Data.Transformation { }
namespace BELRAVEL.Xml { }
