/*
 * Declares match execution: confidence, result count, all-occurrence and compactness settings sit
 * in properties, and FindData turns a MatchInput into a list of MatchResult; implementations must
 * be disposable.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Interface for match execution.
	/// </summary>
	public interface IRun : IDisposable
	{
		GetCellsToRecordId GetCellsToRecordIdCallBack { get; set; }

		double MinimalConfidence { get; set; }

		bool AllOccurences { get; set; }

		int MaximumResultCount { get; set; }

		CompactnessParameters CompactParams { get; set; }

		List<MatchResult> FindData(MatchInput matchInput);

		List<MatchResult> FindData(MatchInput matchInput, string referenceRecordName, out object[] diagnoseInformation);

		List<MatchResult> GetMatchedFeaturesResults(List<MatchResult> matchResults, int maximalCount, MatchInput matchInput);
	}
}
