/*
 * Wraps ML.NET to turn texts into TF-IDF weighted bags of single words. Fit builds a word-bag
 * pipeline and trains it on a list of texts. Transform runs each text through that trained
 * transformer and returns one float vector per text, in input order. Vectors share positions only
 * when they come from the same transformer, so Fit must run first on the texts that will later be
 * compared.
 */
using Microsoft.ML;
using Microsoft.ML.Data;
using System.Collections.Generic;

namespace CaptureEngines.NLPClassification
{
    public class TfIdfVectorizer
    {
        // Retrain function
        public ITransformer Fit(List<string> fulltexts)
        {
            // Each string is wrapped so its content feeds the "Text" input column.
            List<TextData> trainingData = new List<TextData>();

            foreach (var fulltext in fulltexts)
            {
                TextData current = new TextData() { Text = fulltext };
                trainingData.Add(current);
            }

            var mlContext = new MLContext();
            IDataView data = mlContext.Data.LoadFromEnumerable<TextData>(trainingData);

            // Define pipeline using TF-IDF
            var pipeline = mlContext.Transforms.Text.ProduceWordBags(
                outputColumnName: "Scores",
                inputColumnName: "Text",
                ngramLength: 1, // calculating TF/IDF for single words
                weighting: Microsoft.ML.Transforms.Text.NgramExtractingEstimator.WeightingCriteria.TfIdf);

            // Fitting learns the vocabulary and document frequencies from exactly these texts.
            return pipeline.Fit(data);
        }

        public List<float[]> Transform(List<string> fulltexts, ITransformer transformer)
        {
            var mlContext = new MLContext();

            List<float[]> output = new List<float[]>();

            // The prediction engine maps the Text property to the pipeline input and fills Scores
            // from the output column of the same name.
            var engine = mlContext.Model.CreatePredictionEngine<TextData, TransformedTextData>(transformer);

            foreach (var fulltext in fulltexts)
            {
                var transformed = engine.Predict(new TextData() { Text = fulltext });
                // Each vector's length equals the vocabulary size learned at fit time, so words
                // not seen during fitting add nothing.
                output.Add(transformed.Scores);
            }

            return output;
        }

        public class TextData
        {
            public string Text { get; set; }
        }

        /// <summary>
        /// Inherits Text so the input column is present, while Scores matches the pipeline's
        /// "Scores" output column.
        /// </summary>
        public class TransformedTextData : TextData
        {
            public float[] Scores { get; set; }
        }
    }
}
