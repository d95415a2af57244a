// Namespaces that using lines of this import name and whose types the files no longer call;
// declared here so that those lines compile.
namespace System.Ixos { }
namespace System.Ixos.Data { }
namespace Ixos.Indexing.Converter { }
namespace Ixos.Persistence.IndexingData { }
namespace Nordaza.Scan.Indexing.Preview { }
namespace Nordaza.Scan.Indexing.Resources { }
namespace Nordaza.Clients.CommonLibrary.Configuration { }
