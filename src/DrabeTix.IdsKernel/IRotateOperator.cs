/*
 * An operator with a single setting: an integer rotation angle.
 */
namespace DrabeTix.IdsKernel
{
	public interface IRotateOperator : IOperator
	{
		#region ParamRotateAngle
		int ParamAngle
		{
			set;
			get;
		}
		#endregion
	}
}
