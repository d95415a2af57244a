/*
 * Computes the cosine similarity of two float vectors as their dot product divided by the product
 * of their Euclidean lengths, with fixed results for empty, all-zero and near-zero-length inputs.
 */
using System;

namespace CaptureEngines.NLPClassification
{
    public class CosineSimilarity
    {
        public static double CalculateCosineSimilarity(float[] vecA, float[] vecB)
        {
            if (vecA.Length == 0 || vecB.Length == 0)
                return 0;
            var dotProduct = DotProduct(vecA, vecB);
            var magnitudeOfA = Magnitude(vecA);
            var magnitudeOfB = Magnitude(vecB);
            var magnitude = magnitudeOfA * magnitudeOfB;
            // Both lengths are non-negative, so a zero sum means both vectors are all zeros, which
            // counts as a perfect match.
            if (magnitudeOfA + magnitudeOfB == 0)
                return 1.0; // Padding Vs Padding

            if (magnitude > 0.0000001)
                return dotProduct / magnitude;
            else
                return 0.0; // No Similarity
        }

        private static double DotProduct(float[] vecA, float[] vecB)
        {
            float dotProduct = 0;
            // Iterates over vecA's length only, so vecB must be at least as long.
            for (var i = 0; i < vecA.Length; i++)
            {
                dotProduct += vecA[i] * vecB[i];
            }
            return dotProduct;
        }

        private static double Magnitude(float[] vector) =>
            Math.Sqrt(DotProduct(vector, vector));
    }
}
