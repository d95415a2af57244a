/*
 * Decides whether a classification is accepted or rejected, using this object's own pair as the
 * default and optional per-class overrides. The overrides live in a dictionary built lazily from
 * the serializable list on first access, and the list is rebuilt from that dictionary each time
 * the list property is read. GetDocumentState picks the pair from the top result's class and
 * rejects when confidence is below the threshold or the lead over the second result is below the
 * distance. It then combines that outcome with whether the document was correct. SelectedThreshold
 * and SelectedDistance act on the selected class's override, or on the defaults when it has none.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Act.Core;

namespace DrabeTix.Act.Engine
{
	[Serializable]
	public class Thresholds : ThresholdPair
	{
		/// <summary>
		/// Null means no class is selected, so SelectedThreshold and SelectedDistance edit the
		/// defaults.
		/// </summary>
		private string selectedClass;
		/// <summary>
		/// Null until DocumentThresholds is first read; after that it is the source of truth for
		/// the overrides.
		/// </summary>
		private Dictionary<string, ThresholdPair> documentThresholds;
		private List<ThresholdPairResultClass> thresholdPairResultClasses = new();

		public Thresholds()
		{
		}

		public Thresholds(float threshold, float distance) : base(threshold, distance)
		{
		}
		public event EventHandler SelectedClassEvent;
		public event EventHandler ThresholdsChangedEvent;

		#region properties

		[System.Xml.Serialization.XmlIgnore]
		public string SelectedClass
		{
			get { return selectedClass; }
			set
			{
				// SelectedClassEvent fires only on a real change, so assigning the same value
				// again raises nothing.
				if (value != selectedClass)
				{
					selectedClass = value;
					SelectedClassEvent?.Invoke(this, new EventArgs());
				}
			}
		}

		private Dictionary<string, ThresholdPair> DocumentThresholds
		{
			get
			{
				// The first access copies each list entry into a new pair; a duplicate
				// ResultClassName makes Add throw ArgumentException, and a null name throws
				// ArgumentNullException.
				if (documentThresholds == null)
				{
					documentThresholds = new Dictionary<string, ThresholdPair>();
					foreach (var thresholdPairResultClass in thresholdPairResultClasses)
					{
						var thresholdPair = new ThresholdPair();
						thresholdPair.Threshold = thresholdPairResultClass.Threshold;
						thresholdPair.Distance = thresholdPairResultClass.Distance;
						documentThresholds.Add(thresholdPairResultClass.ResultClassName, thresholdPair);
					}
				}
				return documentThresholds;
			}
		}

		/// <summary>
		/// Once the dictionary is built the getter rebuilds the list from it each call, so edits to
		/// the returned list are lost; the setter drops the dictionary so it is rebuilt from the new
		/// list.
		/// </summary>
		public List<ThresholdPairResultClass> ThresholdPairResultClasses
		{
			get
			{
				if (documentThresholds != null)
				{
					thresholdPairResultClasses.Clear();
					foreach (var documentThreshold in documentThresholds)
					{
						var thresholdPairResultClass = new ThresholdPairResultClass();
						thresholdPairResultClass.ResultClassName = documentThreshold.Key;
						thresholdPairResultClass.Threshold = documentThreshold.Value.Threshold;
						thresholdPairResultClass.Distance = documentThreshold.Value.Distance;
						thresholdPairResultClasses.Add(thresholdPairResultClass);
					}
				}
				return thresholdPairResultClasses;
			}
			set
			{
				documentThresholds = null;
				thresholdPairResultClasses = value;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public float SelectedThreshold
		{
			get { return GetSelectedThresholdPair().Threshold; }
			// Writes go to the selected class's override when one exists, otherwise to the
			// defaults; no ThresholdsChangedEvent is raised.
			set { GetSelectedThresholdPair().Threshold = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public float SelectedDistance
		{
			get { return GetSelectedThresholdPair().Distance; }
			set { GetSelectedThresholdPair().Distance = value; }
		}
		#endregion

		#region other public

		public void OnThresholdsChanged()
		{
			if (ThresholdsChangedEvent != null)
			{
				ThresholdsChangedEvent(this, new EventArgs());
			}
		}

		public void CopyTo(Thresholds thresholds)
		{
			// The base call copies the defaults through the setters and throws on a null target;
			// the target's overrides are then replaced by fresh copies, so the two objects share
			// no pairs.
			base.CopyTo(thresholds);
			thresholds.DocumentThresholds.Clear();
			foreach (var documentThreshold in DocumentThresholds)
			{
				var tp = new ThresholdPair();
				documentThreshold.Value.CopyTo(tp);
				thresholds.DocumentThresholds.Add(documentThreshold.Key, tp);
			}
			// Assigned last, so the target's SelectedClassEvent fires only after all its values
			// are in place.
			thresholds.SelectedClass = SelectedClass;
		}

		public State GetDocumentState(DocumentResult documentResult, string poorOcrQualityClassName)
		{
			var state = GetDocumentState(documentResult);
			// Expects a non-null name; an empty name turns the poor OCR quality adjustment off.
			if (poorOcrQualityClassName.Length == 0)
			{
				return state;
			}

			string categoryName = "";
			if (documentResult.HasResults)
			{
				categoryName = documentResult.PrimeResult.CategoryName;
			}
			// When the top result is the poor OCR quality class, Wrong becomes Correct and Reject
			// becomes RejectCorrect; with no results categoryName stays empty and never matches
			// here.
			if (categoryName == poorOcrQualityClassName)
			{
				if (state == State.Wrong)
				{
					state = State.Correct;
				}
				else if (state == State.Reject)
				{
					state = State.RejectCorrect;
				}
			}
			return state;
		}

		public State GetDocumentState(DocumentResult documentResult)
		{
			// Four outcomes: rejected and correct gives RejectCorrect, rejected otherwise gives
			// Reject, accepted and correct gives Correct, and accepted otherwise gives Wrong.
			if (GetDocumentState(documentResult.ClassificationResults) == State.Reject)
			{
				return documentResult.Correct == true ? State.RejectCorrect : State.Reject;
			}
			return documentResult.Correct == true ? State.Correct : State.Wrong;
		}
		public State GetDocumentState(IList<ClassificationResult> ClassificationResults)
		{
			// An empty result list counts as rejected.
			if (ClassificationResults.Count == 0)
			{
				return State.Reject;
			}

			ClassificationResult classificationResult = ClassificationResults[0];


			// The defaults apply unless the top result's category has its own override.
			ThresholdPair thresholdPair = this;

			if (classificationResult.CategoryName != null && DocumentThresholds.ContainsKey(classificationResult.CategoryName))
			{
				thresholdPair = DocumentThresholds[classificationResult.CategoryName];
			}

			if (classificationResult.Confidence < thresholdPair.Threshold)
			{
				return State.Reject;
			}

			// Example with threshold 0.5 and distance 0.15: a top result of 0.80 passes the
			// threshold; a second result of 0.70 leaves a gap of 0.10, which is Reject, while 0.60
			// leaves 0.20, which is Correct.
			if (ClassificationResults.Count > 1)
			{
				ClassificationResult rvRight = ClassificationResults[1];
				if (classificationResult.Confidence - rvRight.Confidence < thresholdPair.Distance)
				{

					return State.Reject;
				}
			}

			return State.Correct;
		}

		public void DeSerializeFromXml(System.Xml.XmlNode ndThresholds)
		{
			// Replaces all overrides. An element whose Result is "__Bound" sets the defaults on
			// this object instead. Every child must be an element, and a repeated Result makes Add
			// throw.
			DocumentThresholds.Clear();
			foreach (System.Xml.XmlElement ndThreshold in ndThresholds.ChildNodes)
			{
				string strResultCategory = ndThreshold.GetAttribute("Result");
				ThresholdPair thresholdPair;
				if (strResultCategory == "__Bound")
				{
					thresholdPair = this;
					ReadThresholdPairFromXml(ndThreshold, thresholdPair);
				}
				else
				{
					thresholdPair = new ThresholdPair();
					ReadThresholdPairFromXml(ndThreshold, thresholdPair);
					DocumentThresholds.Add(strResultCategory, thresholdPair);
				}
			}
		}

		public void Reset()
		{
			// Clearing the selection may raise SelectedClassEvent; the defaults then return to 0.5
			// and 0.15, the overrides are emptied and one ThresholdsChangedEvent follows.
			SelectedClass = null;
			ResetPair();
			DocumentThresholds.Clear();
			OnThresholdsChanged();
		}
		public ThresholdPair GetThresholdPair(string className)
		{
			if (className == null)
			{
				throw new ArgumentNullException("className");
			}
			// Throws KeyNotFoundException when the class has no override;
			// ContainsSpecificThreshold checks for one first.
			return DocumentThresholds[className];
		}

		public void CreateSelectedThresholdPair()
		{
			// A new override starts as a copy of the defaults; nothing happens when no class is
			// selected or it already has one, and no change event is raised.
			if (SelectedClass != null && !DocumentThresholds.ContainsKey(SelectedClass))
			{
				var tp = new ThresholdPair();
				tp.Distance = Distance;
				tp.Threshold = Threshold;
				DocumentThresholds.Add(SelectedClass, tp);
			}
		}

		public List<string> GetSpecificResultClassNames()
		{
			// Sorted with the default string comparer, so the order follows the current culture.
			var names = new List<String>(DocumentThresholds.Keys);
			names.Sort();
			return names;
		}

		public bool ContainsSpecificThreshold(String className)
		{
			return DocumentThresholds.ContainsKey(className);
		}

		public void RemoveSpecificThreshold(String className)
		{
			// Removing a name that is not present is a no-op, yet the change event is still
			// raised.
			DocumentThresholds.Remove(className);
			OnThresholdsChanged();
		}

		public void RemoveSpecificThresholds(string[] classNames)
		{
			foreach (string className in classNames)
			{
				if (DocumentThresholds.ContainsKey(className))
				{
					DocumentThresholds.Remove(className);
				}
			}
			// Raised once after all removals, even when none of the names were present.
			OnThresholdsChanged();
		}

		#endregion

		#region private methods


		private void ReadThresholdPairFromXml(System.Xml.XmlElement ndThreshold, ThresholdPair thresholdPair)
		{
			// InvariantCulture makes "0.5" parse the same on every locale; a missing attribute
			// gives an empty string and float.Parse throws FormatException, and values out of
			// range throw through the setters.
			thresholdPair.Threshold = float.Parse(ndThreshold.GetAttribute("Threshold"), System.Globalization.CultureInfo.InvariantCulture);
			thresholdPair.Distance = float.Parse(ndThreshold.GetAttribute("Distance"), System.Globalization.CultureInfo.InvariantCulture);
		}

		private ThresholdPair GetSelectedThresholdPair()
		{
			ThresholdPair retValue = this;
			if (SelectedClass != null && DocumentThresholds.ContainsKey(SelectedClass))
			{
				retValue = DocumentThresholds[SelectedClass];
			}
			return retValue;
		}

		#endregion
	}
}
