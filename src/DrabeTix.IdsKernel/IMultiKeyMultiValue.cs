/*
 * A field exposing two read-only selectors, one for key sets and one for multiple values.
 */
namespace DrabeTix.IdsKernel
{
	public interface IMultiKeyMultiValue : IField
	{
		#region KeySets
		IKeySetSelector KeySets {get;}
		#endregion
		
		#region MultiValues
		IMultiValueSelector MultiValues {get;}
		#endregion
	}
}
