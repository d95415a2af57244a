using System;


namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Stores a computed mapping and transformation of a text to another table.
	/// </summary>
	public class RelevantFeature : IComparable<RelevantFeature>
	{
		// constructors -----------------------------------------------------------

		/// <summary>
		/// Constructs a probable transform mapping of a source text to an target text.
		/// 
		/// Example Source string -> Target string:
		/// "HELLO" -> "Hello"
		/// Feature in Source "LO" -> mapped to Target "lo"
		/// featureMappedTo is the string that is mapped from the source to the target
		/// transformedIndex is the index to the target text. 
		/// </summary>
		public RelevantFeature(string featureMappedTo, int transformedStart)
		{
			FeatureMappedTo = featureMappedTo;
			TransformedStart = transformedStart;
		}


		// public properties ------------------------------------------------------

		/// <summary>
		/// The feature that is used in the transform map.
		/// </summary>
		public string FeatureMappedTo 
		{
			get { return featureMappedTo; }
			set	{ featureMappedTo = value; }
		}

		/// <summary>
		/// Start position in target.
		/// </summary>
		public int TransformedStart
		{ 
			get { return transformedStart; }
			set { transformedStart = value; }
		}

		/// <summary>
		/// Feature in original.
		/// </summary>
		public string FeatureOriginal
		{
			get { return featureOriginal; }
			set { featureOriginal = value; }
		}

		/// <summary>
		/// Start position in original.
		/// </summary>
		public int OriginalStart 
		{
			get { return originalStart; }
			set { originalStart = value; }
		}

		/// <summary>
		/// Original length.
		/// </summary>
		public int OriginalLength
		{
			get { return originalLength; }
			set { originalLength = value; }
		}

		/// <summary>
		/// Front frequency of the mapped feature.
		/// </summary>
		public float ReferenceNormed 
		{
			get { return referenceNormed; }
			set { referenceNormed = value; }
		}

		/// <summary>
		/// Front frequency of the feature to be compared.
		/// </summary>
		public float ResultNormed
		{
			get { return resultNormed; }
			set { resultNormed = value; }
		}

		/// <summary>
		/// Absolute difference of front frequencies of referenceNormed and resultNormed.
		/// </summary>
		public float Difference 
		{
			get { return difference; }
			set { difference = value; }
		}

		/// <summary>
		/// A mapping and transformation will be compared by their Difference value.
		/// </summary>
		public int CompareTo(RelevantFeature other)
		{
			// Exact float equality decides ties, then the reference frequency, then the original
			// feature text.
			if (difference == other.Difference)
			{
				if (referenceNormed == other.ReferenceNormed)
					return featureOriginal.CompareTo(other.FeatureOriginal);
				return referenceNormed.CompareTo(other.ReferenceNormed);
			}
			return difference.CompareTo(other.Difference);
		}


		// private storage --------------------------------------------------------

		private string featureMappedTo;
		private int transformedStart;

		private string featureOriginal;
		private int originalStart;
		private int originalLength;

		private float referenceNormed;
		private float resultNormed;
		private float difference;
	}
}
