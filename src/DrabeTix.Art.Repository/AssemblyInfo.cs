using System.Runtime.CompilerServices;

// The repository GUI's retrieval and administration call the connection-string helper and the
// database procedures of this assembly.
[assembly: InternalsVisibleTo("DrabeTix.Art.Repository.Gui")]
