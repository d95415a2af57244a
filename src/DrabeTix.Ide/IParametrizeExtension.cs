namespace DrabeTix.Ide
{
	/// <summary>
	/// A plug-in whose settings the IDE's property dialogs can read and edit: it hands out the
	/// settings object for a name and group.
	/// </summary>
	public interface IParametrizeExtension
	{
		object GetParametrization(string name, string group);
	}
}
