// Namespaces that using lines of this library name and whose types the files no longer call;
// declared here so that those lines compile.
namespace BELRAVEL.Common.Interfaces.Document { }
namespace BELRAVEL.Common.Interfaces.Exceptions { }
namespace BELRAVEL.CLStandard { }
namespace BELRAVEL.Core.Configuration.Xml { }
namespace Lannevia.IO.Ini3 { }
namespace Lannevia.Windows { }
namespace BELRAVEL.Data.Xml.Interfaces.Document.Declarations { }
