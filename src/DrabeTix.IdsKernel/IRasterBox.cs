/*
 * A box whose rasters come from an IRasterEnumerator, with a settable appearance.
 */
namespace DrabeTix.IdsKernel
{
	public interface IRasterBox : IBox
	{
		#region Raster
		IRasterEnumerator Raster {get;}
		#endregion
		
		#region ParamAppearance
		RasterAppearance Appearance {get; set;}
		#endregion
	}
}
