namespace AlraVia.Cafe.Commands
{
	/// <summary>
	/// Provides Commandes does the UI model model transposition and is reversible.
	/// </summary>
	class NamespaceDoc
	{
	}
}
