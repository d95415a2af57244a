namespace AlraVia.Cafe.Events {
	/// <summary>
	/// Namespace description.
	/// </summary>
	class NamespaceDoc {
	}
}
