/*
 * Names eighteen decimal format values numbered 0 to 17, with none as the zero default.
 */
namespace ZENRATOR.IntelligentNormalization
{
	public enum DecimalFormat
	{
		none = 0,
		x = 1,
		xcxx = 2,
		xdxx = 3,
		xaxxx = 4,
		xbxxx = 5,
		xcxxx = 6,
		xdxxx = 7,
		xaxxxcxx = 8,
		xaxxxdxx = 9,
		xbxxxcxx = 10,
		xbxxxdxx = 11,
		xcxxxcxx = 12,
		xcxxxdxx = 13,
		xdxxxcxx = 14,
		xdxxxdxx = 15,
		xcxxxcxxx = 16,
		xdxxxdxxx = 17
	}
}
