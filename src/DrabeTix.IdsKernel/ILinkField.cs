/*
 * A field that refers to another IField and picks a LinkFieldUsedZone.
 */
namespace DrabeTix.IdsKernel
{
	public interface ILinkField : IField
	{
		#region Target
		IField Target {get; set;}
		#endregion
		
		#region ParamUsedZone
		LinkFieldUsedZone ParamUsedZone {get; set;}
		#endregion
	}
}
