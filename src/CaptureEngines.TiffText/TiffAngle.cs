/*
 * Converts TIFF angle tag values, counted in hundredths of a degree, to degrees and radians and
 * back, so 18000 units equal π.
 */
using System;

namespace CaptureEngines.TiffText
{
	public static class TiffAngle
	{
		const double c_ToRadian = Math.PI/18000;
		const double c_FromRadian = 1/c_ToRadian;

		public static double ToDegree(int tagValue)
		{
			return 0.01*tagValue;
		}
		public static int FromDegree(double degree)
		{
			return Round(100*degree);
		}

		public static double ToRadian(int tagValue)
		{
			return c_ToRadian * tagValue;
		}
		public static int FromRadian(double radian)
		{
			return Round(c_FromRadian * radian);
		}

		/// <summary>
		/// Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3.
		/// </summary>
		public static int Round(double value)
		{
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
