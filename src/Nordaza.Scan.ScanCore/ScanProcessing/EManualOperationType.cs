/*
 * Lists the categories that an IManualOperation reports through its Type property.
 */
namespace Nordaza.Scan.ScanProcessing
{
	public enum EManualOperationType
	{
		SEPARATION,
		ERASE,
		CLASSIFICATION,
		PAGE,
		GUINESS,
		MARKER,
		OUTPUT,
		MANIPULATION,
		ROTATION,
		COLORDEPTH
	}
}
