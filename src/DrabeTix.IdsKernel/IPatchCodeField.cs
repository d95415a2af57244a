/*
 * A patch-code operator that adds a settable PatchcodeTypes value.
 */
namespace DrabeTix.IdsKernel
{
	public interface IPatchCodeField : IPatchcodeOperator
	{
		#region ParamPatchCodeType
		PatchcodeTypes ParamPatchCodeType
		{
			set;
			get;
		}
		#endregion
	}
}
