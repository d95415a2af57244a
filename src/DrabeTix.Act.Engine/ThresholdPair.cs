/*
 * Holds a threshold and a distance that the property setters keep within [0, 1], with defaults of
 * 0.5 and 0.15. The constructors and ResetPair write the fields directly and skip the range
 * checks. CopyTo goes through the target's setters, so it throws when the source holds values out
 * of range.
 */
using System;

namespace DrabeTix.Act.Engine
{
	[Serializable]
	public class ThresholdPair
	{
		private float threshold;
		private float distance;

		/// <summary>
		/// Initializes a new instance of the <see cref="ThresholdPair"/> class.
		/// </summary>
		public ThresholdPair()
		{
			ResetPair();
		}

		public ThresholdPair(float threshold, float distance)
		{
			this.threshold = threshold;
			this.distance = distance;
		}

		public float Threshold
		{
			get => threshold;
			set
			{
				// The 0.000001 tolerance accepts values one rounding step outside [0, 1]; for
				// example, -0.0000005 passes and -0.01 throws.
				if (value < -0.000001)
				{
					throw new ArgumentOutOfRangeException("threshold", value, "too small");
				}
				else if (value > 1.000001)
				{
					throw new ArgumentOutOfRangeException("threshold", value, "too large");
				}
				threshold = value;
			}
		}

		public float Distance
		{
			get { return distance; }
			set
			{
				if (value < -0.000001)
				{
					throw new ArgumentOutOfRangeException("distance", value, "too small");
				}
				else if (value > 1.000001)
				{
					throw new ArgumentOutOfRangeException("distance", value, "too large");
				}
				distance = value;
			}
		}

		public void CopyTo(ThresholdPair thresholdPair)
		{
			if (thresholdPair == null)
			{
				throw new ArgumentNullException("thresholdPair");
			}
			thresholdPair.Threshold = Threshold;
			thresholdPair.Distance = Distance;
		}

		public void ResetPair()
		{
			threshold = 0.5f;
			distance = 0.15f;
		}
	}
}
