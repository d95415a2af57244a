namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// The tuning values of the extraction's sample confidence: the weights and exponents with
	/// which the inverted index's and the layout's confidences are voted, the least voted
	/// confidence a sample must reach, and the field confidence that an extraction is expected
	/// to average.
	/// </summary>
	internal class InternalParameters
	{
		private double expectedAverageExtractedFieldConf = 0.8;
		private double invertedIndexConfidenceExponent = 1.0;
		private double invertedIndexConfidenceInfluence = 0.3;
		private double levenshteinTemplateConfidenceExponent = 1.0;
		private double minimalSampleConfidence = 0.1;
		private double sampleConfidenceTransformationExponent = 1.0;

		public double ExpectedAverageExtractedFieldConf { get { return expectedAverageExtractedFieldConf; } }
		public double InvertedIndexConfidenceExponent { get { return invertedIndexConfidenceExponent; } }
		public double InvertedIndexConfidenceInfluence { get { return invertedIndexConfidenceInfluence; } }
		public double LevenshteinTemplateConfidenceExponent { get { return levenshteinTemplateConfidenceExponent; } }
		public double MinimalSampleConfidence { get { return minimalSampleConfidence; } }
		public double SampleConfidenceTransformationExponent { get { return sampleConfidenceTransformationExponent; } }
	}
}
