/*
 * Converts between integer tag values counted in thousandths of a point and points or millimetres,
 * rounding halves away from zero on the way back.
 */
namespace CaptureEngines.TiffText
{
	/// <summary>
	/// Conversion methods for -points, -millimeters, and binary length values in TIFF page files.
	/// </summary>
	public static class TiffLength
	{
		public static double ToPoints(int tagValue)
		{
			return 0.001*tagValue;
		}

		public static double ToPoints(int tagValue, int fontSize)
		{
			return 0.000001*tagValue*fontSize;
		}

		public static int FromPoints(double points)
		{
			return Round(1000*points);
		}

		public static double ToMillimeters(int tagValue)
		{
			// One point is 25.4/72, about 0.352778 mm, so 1000 units give about 0.353 mm.
			return 0.000352778*tagValue;
		}

		public static double ToMillimeters(int tagValue, int fontSize)
		{
			return 0.000000352778*tagValue*fontSize;
		}

		public static int FromMillimeters(double milllimeters)
		{
			// 2834.65 is 1000 * 72 / 25.4, so 1 mm gives 2835.
			return Round(2834.65*milllimeters);
		}

		public static int Round(double value)
		{
			// Halves round away from zero: 2.5 gives 3 and -2.5 gives -3.
			if (value < 0)
			{
				return (int)(value - 0.5);
			}
			else
			{
				return (int)(value + 0.5);
			}
		}
	}
}
