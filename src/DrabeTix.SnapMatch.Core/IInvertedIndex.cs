/*
 * Declares the members of an inverted index over records and features, with no behaviour of its
 * own. Records enter through AddRecord as a name, a long id and FeatureStart values, and come back
 * by position through GetRecord or as untyped sequences. Documents are switched on and off by int
 * id, and persistence goes through one ReadWrite with a direction flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
	public interface IInvertedIndex
	{
		DocumentsAdaption DocumentsAdaption
		{
			get;
			set;
		}

		void ActivateDocument(int documentId);

		int ActiveDocumentCount
		{
			get;
		}

		int AddRecord(string recordName, long recordId, List<FeatureStart> features);


		void Clear();

		void DeactivateDocument(int documentId);


		void Dispose();

		void FinishTraining(IProgressDialog progressDialog);



		/// <summary>
		/// Besides the returned FeatureMatch, each call hands back a MatchState and a start feature
		/// value through out parameters, so callers must take both even when only the match is
		/// used.
		/// </summary>
		FeatureMatch MatchFeature(string feature, List<string> usedFeaturesForWordStart, out InvertedIndex.MatchState matchState, out string startFeatureValue);

		void ReadWrite(Stream stream, bool write);

		string TempFileRoot
		{
			get;
			set;
		}

		int RecordCount
		{
			get;
		}

		IEnumerable GetRecordIds();

		RecordReference GetRecord(int index);

		IEnumerable GetRecords();

		int FeatureCount
		{
			get;
		}

		IEnumerable GetFeatures();

		void Pack();

		double SetCorrelations(FeatureMatch[] featureMatches);

		/// <summary>
		/// Inserts Document links for all matched features.
		/// </summary>
		/// <param name="bestFeature">best match features</param>
		void InsertDocumentLinks(FeatureMatch bestFeature);

		CoreParameters CoreParameters
		{
			get;
			set;
		}

		void StartExtraction();
		void FinishExtraction();

        string[] GetCells(long recordId);

        /// <summary>
        /// Creates the match result and asserts that all features matching match the feature matches
        /// </summary>
        bool CreateMatchResult(FeatureMatch[] featureMatches, Dictionary<int, ExtendedMatchResult> matchResultDictionary);
    }
}
