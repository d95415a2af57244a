namespace AlraVia.Cafe.Controls
{
    /// <summary>
    /// The namespace documentation for AlraVia.Cafe.Controls
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated()]
    class NamespaceDoc
    {
    }
}
