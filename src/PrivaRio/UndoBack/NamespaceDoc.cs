namespace AlraVia.Cafe.UndoBack {
    /// <summary>
    /// The UndoBack namespace contains classes for implementing undo and back functions.
    /// </summary>
    class NamespaceDoc {
    }
}
