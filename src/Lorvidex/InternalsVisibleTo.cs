// Lorvidex.Data.Properties.Resources stands in this assembly; the provider factories of
// Lorvidex.Data (009) read its texts.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Lorvidex.Data")]
