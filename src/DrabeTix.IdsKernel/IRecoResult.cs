/*
 * Declares a recognition result holding a value string, a raw value string, a state, a source
 * string, an integer confidence and three rectangles; only the zone on the recognition image is
 * read-only.
 */
using System.Drawing;

namespace DrabeTix.IdsKernel
{
	public interface IRecoResult : IResultBase
	{
		#region ResultValue
		string ResultValue {get; set;}
		#endregion
		
		#region ResultRawValue
		string ResultRawValue {get; set;}
		#endregion
		
		#region ResultZone
		Rectangle ResultZone {get; set;}
		#endregion
		
		#region ResultZoneOnRecoImage
		Rectangle ResultZoneOnRecoImage {get;}
		#endregion
		
		#region ResultState
		ResultState ResultState {get; set;}
		#endregion
		
		#region ResultCiaZone
		Rectangle ResultCiaZone {get; set;}
		#endregion
		
		#region ResultSource
		string ResultSource {get; set;}
		#endregion
		
		#region ResultConfidence
		int ResultConfidence {get; set;}
		#endregion
	}
}
