/*
 * Builds an inverted index from feature strings to document ids and matches the features of
 * unknown records against it. AddRecord gives each record an id equal to its position in Documents
 * and adds its features. In diagnose mode, every 50000th record spills the features to a temporary
 * file, and FinishTraining merges those files. MatchFeature tries an exact hit first and then
 * compares the nearest sorted neighbours by edit distance, skipping inactive documents and strings
 * the caller has already used. The activation state, the similarity settings, the features, the
 * records and the correlations are persisted through ReadWrite in a fixed order.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Collections;

namespace DrabeTix.SnapMatch.Core
{
	[Serializable]
	public class InvertedIndex : IDisposable, IInvertedIndex
	{
		/// <summary>
		/// A DocumentId is used as the index into this list, so the ids must match the list
		/// positions.
		/// </summary>
		private List<RecordReference> documents;
		private IFeatures indexFeatures;
		private string fileNameRoot;
		private string tempFileRoot;
		/// <summary>
		/// Counts the spill files; their names run from index 0 up to tempFileCount - 1.
		/// </summary>
		private int tempFileCount;
		private int maximalExpectedNumberOfFeatures;
		[NonSerialized]
		private DocumentsAdaption documentsAdaption = new DocumentsAdaption();
		private int activeDocumentCount;
		private double relSimilarity;
		private int absSimilarity;
		private bool doFuzzyLookup;
		private int bufRecordSize;
		private Correlations correlations;
		private CoreParameters coreParameters;

		public InvertedIndex()
		{
			documents = new List<RecordReference>();
			indexFeatures = new Features();
			fileNameRoot = Guid.NewGuid().ToString();
			// Spill files go under the common application data folder. fileNameRoot holds a new
			// GUID per instance, so each instance uses its own file names.
			tempFileRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"GARLADOR\DrabeTix Professional\Temp\");
			tempFileCount = 0;
			maximalExpectedNumberOfFeatures = 0;
			// These are the defaults for fuzzy matching: a relative similarity, an edit distance
			// that is always accepted, whether fuzzy lookup runs at all, and the number of records
			// between spills.
			relSimilarity = 0.7;
			absSimilarity = 1;
			doFuzzyLookup = true;
			bufRecordSize = 50000;
			correlations = new Correlations();
		}


		public List<RecordReference> Documents
		{
			get { return documents; }
			set { documents = value; }
		}

		public IFeatures Features
		{
			get { return indexFeatures; }
			set { indexFeatures = value; }
		}

		public int RecordCount
		{
			get { return documents.Count; }
		}

		public int FeatureCount
		{
			get { return indexFeatures.Count; }
		}

		public DocumentsAdaption DocumentsAdaption
		{
			get { return documentsAdaption; }
			set { documentsAdaption = value; }
		}

		public int ActiveDocumentCount
		{
			get { return activeDocumentCount; }
		}

		public string TempFileRoot
		{
			get { return tempFileRoot; }
			set { tempFileRoot = value; }
		}

		public Correlations Correlations
		{
			get { return correlations; }
		}

		public CoreParameters CoreParameters
		{
			get { return coreParameters; }
			set { coreParameters = value; }
		}

		public void Dispose()
		{
			// Deletes only the spill files that are still counted; MergeFeatures already deletes
			// the ones it has read.
			for (int i = 0; i < tempFileCount; i++)
			{
				if (File.Exists(GetFileName(i)))
					File.Delete(GetFileName(i));
			}
			tempFileCount = 0;
		}

		public void Clear()
		{
			documents.Clear();
			indexFeatures.Clear();
			// After Clear, the index uses DictionaryFeatures, while the constructor starts with
			// Features.
			indexFeatures = new DictionaryFeatures(1000000);
			correlations = new Correlations();
			tempFileCount = 0;
			maximalExpectedNumberOfFeatures = 0;
			activeDocumentCount = 0;
		}

		/// <summary>
		/// A new document is added to the inverted index and the 
		/// features of the new document are inspected.
		/// </summary>
		/// <param name="recordName"></param>
		/// <param name="recordId"></param>
		/// <param name="recordFeatures"></param>
		/// <returns></returns>
		public int AddRecord(string recordName, long recordId, List<FeatureStart> recordFeatures)
		{
			// Neuen Record an das Inverted Index Array hinzufuegen
			RecordReference reference = new RecordReference();
			reference.DocumentName = recordName;
			reference.RecordID = recordId;
			// The id is the position in Documents, which HasActiveDocuments and the activation
			// methods depend on.
			reference.DocumentId = Documents.Count;
			Documents.Add(reference);
			activeDocumentCount++;

			// Da sowohl für die Index Construction als auch für das ComputeClassifierInMemory
			// die Features auf den SnapMatchProject liegen müssen wird geprüft ob die Features
			// bereits einmal  gespeichert wurden oder ob dies noch aussteht. 
			// Wenn die Option ComputeClassifierInMemory gesetzt ist werden die Feature für den 
			// ersten Klassifiker gespeichert.
			if (Documents.Count % bufRecordSize == 0 && Configuration.DiagnoseSetting("ComputeClassifierInMemory") != null)
				SaveFeatures();

			// Spaces are removed, so features that differ only by spaces end up as one entry.
			foreach (FeatureStart feature in recordFeatures)
				indexFeatures.AddFeature(feature.ToString().Replace(" ", ""), reference.DocumentId);

			return reference.DocumentId;
		}

		public void FinishTraining(IProgressDialog progressDialog)
		{
			if (progressDialog != null)
				progressDialog.Label = "Finish Training ...";

			// Any earlier spill means the features still in memory must be saved too, so that the
			// merge sees every record.
			if (tempFileCount > 0)
			{
				SaveFeatures();
				MergeFeatures();
			}

			if (progressDialog != null)
				progressDialog.Value++;

			// The compressed result replaces the current index before the correlations are
			// collected from it.
			indexFeatures = indexFeatures.CompressFeatures();

			if (progressDialog != null)
				progressDialog.Value++;

			correlations.CollectCorrelations(this, progressDialog);
		}

		/// <summary>
		/// The STARTS_WITH states report a prefix relation; FUZZY_MATCH is a temporary state that
		/// ends as NO_MATCH unless a prefix match is set.
		/// </summary>
		public enum MatchState
		{
			EXACT_MATCH,
			STARTS_WITH_MATCH,
			STARTS_WITH_EXACT_MATCH,
			FUZZY_MATCH,
			NO_MATCH
		};

		/// <summary>
		/// Ein spezielles Feature wird in der Features-Liste gesucht und, falls es nicht
		/// in der Liste zu finden ist, in benachbarten Features nach der größten
		/// Ähnlichkeit gesucht.
		/// 
		/// Während des Matchens der Features (aller Dokumente) mit den Features des unbekannten Records 
		/// wird für jedes gefundene Feature der Records mit isActive = false als ungültig
		/// betrachtet.
		/// </summary>
		/// <param name="feature"></param>
		/// <param name="usedFeaturesForWordStart"></param>
		/// <param name="matchState"></param>
		/// <param name="startFeatureValue"></param>
		/// <returns></returns>
		public FeatureMatch MatchFeature(
			string feature,
			List<string> usedFeaturesForWordStart,
			out InvertedIndex.MatchState matchState,
			out string startFeatureValue)
		{
			Feature refFeat = new Feature(feature);

			int idx = indexFeatures.BinarySearch(refFeat);

			// This overrides, on every call, the value set in the constructor or read by
			// ReadWrite.
			relSimilarity = 0.8;
			int matchQuality = -1;

			startFeatureValue = null;
			matchState = MatchState.NO_MATCH;

			if (idx >= 0)
			{
				Feature fidx = indexFeatures[idx] as Feature;

				if (HasActiveDocuments(fidx, usedFeaturesForWordStart))
				{
					// An exact hit is marked STARTS_WITH_EXACT_MATCH when the next sorted string
					// starts with it, for example "Rech" followed by "Rechnung".
					if ( (idx + 1 < indexFeatures.Count) &&
						 (indexFeatures[idx + 1].Value.StartsWith(fidx.Value)) )
						matchState = MatchState.STARTS_WITH_EXACT_MATCH;
					else
						matchState = MatchState.EXACT_MATCH;

					return new FeatureMatch(fidx, 0);
				}
				// A hit whose documents are all inactive or already used is complemented here and
				// complemented back below, so the neighbour search starts at the hit itself.
				idx = ~idx;
			}

			// Wenn kein EXACT_MATCH gefunden wurde und FuzzyLookUp
			// nicht aktiviert ist, gibt es auch kein feature zurueck.
			if (doFuzzyLookup == false)
				return null;

			if (indexFeatures.Count > 0)
			{
				Feature smallerFeature = null;
				Feature largerFeature = null;
				
				// Naechstliegende Features holen udn dann den aehnlicheste
				idx = ~idx;
				// The feature at the position and the nearest usable one before it are the
				// candidates. Past the end, only the feature before is searched.
				if (idx < indexFeatures.Count)
				{
					smallerFeature = DetermineNextFeatureIndex(idx, usedFeaturesForWordStart);
					if (idx > 0)
						largerFeature = DeterminePrevFeatureIndex(idx, usedFeaturesForWordStart);
				}
				else
					largerFeature = DeterminePrevFeatureIndex(indexFeatures.Count, usedFeaturesForWordStart);

				matchState = MatchState.FUZZY_MATCH;

				int matchedStartsWithQuality = 10000;
				Feature matchedStartsWithFeature = null;
				Feature matchedFeature = null;

				TryFeature(smallerFeature, feature, ref matchQuality, ref matchedFeature, ref matchedStartsWithQuality, ref matchedStartsWithFeature);
				TryFeature(largerFeature, feature, ref matchQuality, ref matchedFeature, ref matchedStartsWithQuality, ref matchedStartsWithFeature);

				// A prefix match counts only when its distance beats the full distance. For
				// example, "Rech" against "Rechnung" has a prefix distance of 0 and a full
				// distance of 4.
				if (matchedStartsWithQuality < matchQuality)
				{
					if (feature.Length < matchedStartsWithFeature.Value.Length)
					{
						int maxLen = Math.Min(feature.Length, matchedStartsWithFeature.Value.Length);
						if ((matchedStartsWithQuality <= ((1 - relSimilarity) * maxLen))
							|| (matchedStartsWithQuality <= absSimilarity))
						{
							matchState = MatchState.STARTS_WITH_MATCH;
							// The start value is the candidate cut to the query's length.
							startFeatureValue = matchedStartsWithFeature.Value.Substring(0, Math.Min(matchedStartsWithFeature.Value.Length, feature.Length));
						}
					}
				}

				if (matchedFeature != null)
				{
					// A match is accepted when its distance is at most 20% of the query length or
					// at most absSimilarity. For example, a 12-character query allows 2.4, so a
					// distance of 2 is accepted and 3 is rejected.
					if ((matchQuality <= ((1 - relSimilarity) * feature.Length))
						|| (matchQuality <= absSimilarity))
						return new FeatureMatch(matchedFeature, matchQuality);
				}
			}

			// A STARTS_WITH_MATCH is kept even though no FeatureMatch is returned.
			if (matchState != MatchState.STARTS_WITH_MATCH)
				matchState = MatchState.NO_MATCH;

			return null;
		}

		/// <summary>
		/// Yields 0 to count - 1. GetEnumerator returns this same instance, so a second walk
		/// continues where the first stopped unless Reset is called.
		/// </summary>
		public class IntEnumerator : IEnumerable<int>, IEnumerator<int>
		{
			private int count;
			private int current;

			public IntEnumerator(int count)
			{
				this.count = count;
				Reset();
			}

			public int Current
			{
				get { return current; }
			}

			object IEnumerator.Current
			{
				get { return current; }
			}

			public void Dispose()
			{
			}

			public IEnumerator<int> GetEnumerator()
			{
				return this;
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this;
			}

			public bool MoveNext()
			{
				current++;
				return current < count;
			}

			public void Reset()
			{
				current = -1;
			}
		}

		/// <summary>
		/// Ein Document wird nicht mehr als Kandidat für ein nachfolgende
		/// Match-Abfragen berücksichtigt.
		/// Ein Document mit isActive == false kann aber durch ActivateDocument wieder auf
		/// isActive == true gestellt werden.
		/// </summary>
		/// <param name="documentId"></param>
		public void DeactivateDocument(int documentId)
		{
			RecordReference document = documents[documentId];

			// Calling it twice has no further effect, which keeps activeDocumentCount in line with
			// the flags.
			if (document.IsActive == false)
				return;

			document.IsActive = false;
			activeDocumentCount--;
		}

		/// <summary>
		/// Ein Document wird wieder als aktiver Kandidat in den InvertedIndex aufgenommen.
		/// </summary>
		/// <param name="documentId"></param>
		public void ActivateDocument(int documentId)
		{
			RecordReference document = documents[documentId];

			if (document.IsActive)
				return;

			document.IsActive = true;
			activeDocumentCount++;
		}

		public void ReadWrite(Stream stream, bool write)
		{
			// Reading must use this same order. Because relSimilarity is reset by MatchFeature,
			// the stored value does not affect matching.
			Persistence.ReadWrite(stream, write, ref absSimilarity);
			Persistence.ReadWrite(stream, write, ref activeDocumentCount);
			Persistence.ReadWrite(stream, write, ref doFuzzyLookup);
			Persistence.ReadWrite(stream, write, ref relSimilarity);

			// In both directions, an index of any other IFeatures type is replaced by an empty
			// Features before the call.
			if ((indexFeatures is Features) == false)
				indexFeatures = new Features();

			indexFeatures.ReadWrite(stream, write);

			int count = Documents.Count;
			Persistence.ReadWrite(stream, write, ref count);

			if (write == false)
			{
				// On read, empty records are created first and then each one reads its own fields.
				Documents.Clear();
				for (int i = 0; i < count; i++)
					Documents.Add(new RecordReference());
			}

			foreach (RecordReference refer in Documents)
				refer.ReadWrite(stream, write);

			correlations.ReadWrite(stream, write);
		}

		public IEnumerable GetFeatures()
		{
			return indexFeatures;
		}

		public void Pack()
		{
			indexFeatures.PackIndex();
		}

		public double SetCorrelations(FeatureMatch[] featureMatches)
		{
			return correlations.SetCorrelations(featureMatches);
		}

		public void InsertDocumentLinks(FeatureMatch bestFeature)
		{
		}

		public RecordReference GetRecord(int index)
		{
			return Documents[index];
		}

		public IEnumerable GetRecords()
		{
			return documents;
		}

		public IEnumerable GetRecordIds()
		{
			return new IntEnumerator(documents.Count);
		}

		public void StartExtraction()
		{
		}

		public void FinishExtraction()
		{
		}

		public string[] GetCells(long recordId)
		{
			throw new Exception("The method or operation is not implemented.");
		}

        public bool CreateMatchResult(FeatureMatch[] featureMatches, Dictionary<int, ExtendedMatchResult> matchResultDictionary)
        {
            return false;
        }

		protected string GetFileName(int index)
		{
			return Path.Combine(TempFileRoot, fileNameRoot + index.ToString(CultureInfo.InvariantCulture) + ".buf");
		}

		/// <summary>
		/// Speichert den jetzigen Features-Index,
		/// Features-Liste wird dabei nicht geloescht.
		/// </summary>
		protected void SaveFeatures()
		{
			// Creates the spill folder if it is missing, for example on the first spill.
			Directory.CreateDirectory(Path.GetDirectoryName(GetFileName(tempFileCount)));

			using (FileStream stream = new FileStream(GetFileName(tempFileCount), FileMode.Create, FileAccess.Write, FileShare.None, 4000000))
			{
				indexFeatures.ReadWrite(stream, true);
			}

			// Adds up the feature counts so that MergeFeatures can size its dictionary for the
			// total.
			maximalExpectedNumberOfFeatures += indexFeatures.Count;
			tempFileCount++;
			indexFeatures.Clear();
			indexFeatures = null;
			indexFeatures = new DictionaryFeatures(1000000);
		}

		protected void MergeFeatures()
		{
			// Each file is merged and deleted in turn, and then the merged dictionary becomes the
			// index.
			DictionaryFeatures dictionaryFeatures = new DictionaryFeatures(maximalExpectedNumberOfFeatures);
			for (int i = 0; i < tempFileCount; i++)
			{
				using (FileStream stream = new FileStream(GetFileName(i), FileMode.Open, FileAccess.Read, FileShare.None, 4000000))
				{
					dictionaryFeatures.MergeDictionaryFeatures(stream);
				}
				File.Delete(GetFileName(i));
			}
			tempFileCount = 0;
			indexFeatures = dictionaryFeatures;
		}

		protected bool HasActiveDocuments(Feature feature, List<string> usedFeaturesForWordStart)
		{
			// Strings the caller has already used count as unusable even when their documents are
			// active.
			if (usedFeaturesForWordStart.Contains(feature.Value))
				return false;

			foreach (int documentId in feature.Documents)
			{
				RecordReference doc = documents[documentId] as RecordReference;
				if (doc.IsActive)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Scans forward from index, including index itself, for the first feature that has an
		/// active, unused document.
		/// </summary>
		private Feature DetermineNextFeatureIndex(int index, List<string> usedFeaturesForWordStart)
		{
			Feature smallerFeature = null;
			for (int i = index; i < indexFeatures.Count; i++)
			{
				Feature feat = indexFeatures[i] as Feature;
				if (HasActiveDocuments(feat, usedFeaturesForWordStart))
				{
					smallerFeature = feat;
					break;
				}
			}

			return smallerFeature;
		}

		/// <summary>
		/// Scans backward from index - 1; passing Count starts at the last feature.
		/// </summary>
		private Feature DeterminePrevFeatureIndex(int index, List<string> usedFeaturesForWordStart)
		{
			Feature largerFeature = null;
			for (int i = index - 1; i >= 0; i--)
			{
				Feature feat = indexFeatures[i] as Feature;
				if (HasActiveDocuments(feat, usedFeaturesForWordStart))
				{
					largerFeature = feat;
					break;
				}
			}

			return largerFeature;
		}

		private void TryFeature(Feature feat, string refString, ref int minDistance, ref Feature minfeat, ref int minStartsWithEditDistance, ref Feature minStartFeature)
		{
			if (feat != null)
			{
				int startsWithEditDistance = 0;
				int distance = Levenshtein.Match(refString, feat.Value, out startsWithEditDistance);

				// A negative minDistance means no candidate yet. Ties keep the earlier candidate,
				// which is the one tried first.
				if ((minDistance < 0) || (distance < minDistance))
				{
					minDistance = distance;
					minfeat = feat;
				}

				// The prefix distance is tracked separately, so the best prefix candidate can
				// differ from the best full match.
				if (minStartsWithEditDistance > startsWithEditDistance)
				{
					minStartsWithEditDistance = startsWithEditDistance;
					minStartFeature = feat;
				}
			}
		}
	}
}
