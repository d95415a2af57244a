namespace Bob
{
    /// <summary>
    /// Indexes of the entries of the settings tree context menu
    /// </summary>
    public enum ContextMenuIndex
    {
        /// <summary>
        /// These values are positions in the context menu's item list, so the menu entries and
        /// these numbers must change together.
        /// </summary>
        AddNewCustemField = 0,
        AddNewCustomTable = 1,
        RemoveCustomField = 2,
        AddNewRule = 3,
        AttachRuleToField = 4,
        ExportRule = 5,
        ExportRules = 6,
        ImportRules = 7,
        DetachRuleFromField = 8,
        RemoveRule = 9,
        AddNewCustomColumn = 10,
        RemoveCustomColumn = 11,
        AddTable = 12,
        DeleteTable = 13
    }
}
