/*
 * A threshold pair labelled with the result class name it applies to; it is the list form that
 * Thresholds uses for its per-class pairs.
 */
using System;

namespace DrabeTix.Act.Engine
{
	[Serializable]
	public class ThresholdPairResultClass : ThresholdPair
	{
		private string resultClassName;

		public string ResultClassName
		{
			get { return resultClassName; }
			set { resultClassName = value; }
		}
	}
}
