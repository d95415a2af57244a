using System.Drawing;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Provides access to the occr result details information.
	/// </summary>
	public interface IOcrDetailsBase : IResultBase
	{
		/// <summary>
		/// the zone that corresponds to this hierarchical result.
		/// </summary>
		#region ResultZone
		Rectangle ResultZone {get; set;}
		#endregion
	}
}
