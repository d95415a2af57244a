namespace Nordaza.Scan.App.Scripting
{
	public enum ScriptSize
	{
		/// <summary>
		/// Upper bound on script length, four below 524288.
		/// </summary>
		MaxLength = 524284,
	}

	public enum ScriptType
	{
		Initialization,
		Selection,
		Validation,
		Update,
        AutoIndexing,
        DPIndexing,
		Processing,
        Global,
        PreArchive,
        InitProfile,
		// The field's init script (InitScript), beside the initialization script.
		Initialize
    }
}
