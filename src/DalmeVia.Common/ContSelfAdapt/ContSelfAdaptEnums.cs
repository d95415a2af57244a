/*
 * Declares byte-backed configuration states and short-backed counter kinds with explicit numeric
 * values.
 */
namespace ContSelfAdapt
{
	/// <summary>
	/// Documentation for ConfType.
	/// </summary>
	public enum ConfType : byte
	{
        SettingsInUse = 0,
		ModelParam = 1,
        AcknowledgedToDelete = 2,
		ToDelete = 3,
    }

    public enum CounterType : short
    {
        Relation = 0,
        Param = 1
    }
}
