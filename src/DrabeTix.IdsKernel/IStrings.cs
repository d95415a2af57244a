namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// The Interface of the parameter class Strings.
	/// </summary>
	public interface IStrings : IParam
	{
		///Returns a the list of strings of the item.
		#region Value
		IStringVector Value {get;}
		#endregion
	}
}
