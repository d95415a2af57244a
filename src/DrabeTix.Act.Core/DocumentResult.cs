/*
 * Holds the outcome of classifying one document: the ranked classification results, whose first
 * entry is the prime result, next to the document's name, id and expected category.
 * SetCorrectAndClassifiedFlags derives the nullable Correct and Classified flags from these.
 * CompareTo orders documents by prime confidence, which Benchmark's sort relies on.
 */
namespace DrabeTix.Act.Core {
	using System;
	using System.Collections.Generic;

	public class DocumentResult : IComparable<DocumentResult>
	{
		public DocumentResult(){
			classificationResults = new List<ClassificationResult>();
		}

		public DocumentResult( DocumentReference doc ){
			DocumentName = doc.Name;
			DocumentId = doc.ID;
			CategoryName = doc.CategoryName;
			ClassificationInput = doc.ClassificationInput;

			classificationResults = new List<ClassificationResult>();
		}

		/// <summary>
		/// Keeps the caller's list itself, so later changes on either side are shared.
		/// </summary>
		public DocumentResult( List<ClassificationResult> classificationResults ){
			this.classificationResults = classificationResults;
		}

		// True if classification result is correct
		private bool? correct;
		public bool? Correct{
			get{
				return correct;
			}
			set{
				correct = value;
			}
		}

		// True if something was classified.
		private bool? classified;
		public bool? Classified{
			get{
				return classified;
			}
			set{
				classified = value;
			}
		}

		private object[] diagnoseInfo;
		public object[] DiagnoseInfo{
			get{
				return diagnoseInfo;
			}
			set{
				diagnoseInfo = value;
			}
		}

		public int ResultCount{
			get{
				return classificationResults.Count;
			}
		}

		public bool HasResults{
			get{
				return classificationResults.Count > 0;
			}
		}

		private List<ClassificationResult> classificationResults;
		public List<ClassificationResult> ClassificationResults{
			get{
				return classificationResults;
			}
			set{

				if(value == null){
					throw new ArgumentNullException("ClassificationResults");
				}

				classificationResults = value;
			}
		}

		public ClassificationResult PrimeResult{
			get{
				if(ResultCount > 0){
					return (ClassificationResult)classificationResults[0];
				}

				return null;
			}
		}

		/// <summary>
		/// Classified becomes true only when there is a result. Correct is then set by a
		/// case-insensitive, invariant comparison of the expected and prime categories, and is left
		/// unchanged when there is no result.
		/// </summary>
		public void SetCorrectAndClassifiedFlags(){
			if(ResultCount > 0){
				classified = true;

				if(string.Compare(CategoryName, PrimeResult.CategoryName, true, System.Globalization.CultureInfo.InvariantCulture) == 0){
					correct = true;
				} else {
					correct = false;
				}
			} else {
				classified = false;
			}
		}

		// Sort by confidence
		public int CompareTo(DocumentResult other){
			// Sorts by ascending confidence, ranking a document without results as confidence 0.
			float confidenceOther = 0;
			float confidenceMe = 0;
			
			if(other.ClassificationResults.Count > 0){
				confidenceOther = other.PrimeResult.Confidence;
			}

			if(this.ResultCount > 0){
				confidenceMe = this.PrimeResult.Confidence;
			}

			return confidenceMe.CompareTo(confidenceOther);
		}
		public string DocumentName{get; set;} = string.Empty;
		public int DocumentId{get; set;} = -1;
		public string CategoryName{get; set;} = string.Empty;

		public ClassificationInput ClassificationInput { get; set; }
	}
}
