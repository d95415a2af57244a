/*
 * Defines the input for checkbox recognition: size bounds, minimum confidence, preprinted and mark
 * modes, and a list of horizontal or vertical distances between boxes. RsoCheckBoxProjectCreator
 * turns this into a project with a single CheckBoxField in the form "Unknown", mapping unset sizes
 * and counts to -1. Any failed conversion is rethrown as ArgumentOutOfRangeException.
 * SetRuntimeParameter expects that checkbox field at index 0 and only refreshes its zone.
 */
using System;
using System.Collections.Generic;
using RecoStar.Parameter.Recognition;
using RecoStar;
using DrabeTix.Diagnostics.Tracing;

namespace RsoApi
{
	/// <summary>
	/// Names the creator class that belongs to this description type.
	/// </summary>
	[RsoProjectCreatorType ("RsoApi.RsoCheckBoxProjectCreator")]
	public class RsoCheckBoxFieldDescription : RsoFieldDescription
	{
		private double minWidth;
		private double maxWidth;
		private double minHeight;
		private double maxHeight;
		private int minConfidence;
		/// <summary>
		/// The size fields default to 0 and so reach the engine as -1, while Preprinted starts as
		/// Unknown rather than the enum's zero value.
		/// </summary>
		private CheckBoxPreprintedMode preprinted = CheckBoxPreprintedMode.Unknown;
		private CheckBoxMarkMode markMode;
		private List<RsoCheckBoxDistanceDefinition> distances;

		public RsoCheckBoxFieldDescription()
		{
			// Starting with an empty list lets callers add to it directly, and the setter may
			// still replace it with null, which CreateProject skips.
			distances = new List<RsoCheckBoxDistanceDefinition>();
		}

		public double MinWidth
		{
			get
			{
				return minWidth;
			}
			set
			{
				minWidth = value;
			}
		}

		public double MaxWidth
		{
			get
			{
				return maxWidth;
			}
			set
			{
				maxWidth = value;
			}
		}

		public double MinHeight
		{
			get
			{
				return minHeight;
			}
			set
			{
				minHeight = value;
			}
		}

		public double MaxHeight
		{
			get
			{
				return maxHeight;
			}
			set
			{
				maxHeight = value;
			}
		}

		public int MinConfidence
		{
			get
			{
				return minConfidence;
			}
			set
			{
				minConfidence = value;
			}
		}

		public CheckBoxPreprintedMode Preprinted
		{
			get
			{
				return preprinted;
			}
			set
			{
				preprinted = value;
			}
		}

		public CheckBoxMarkMode MarkMode
		{
			get
			{
				return markMode;
			}
			set
			{
				markMode = value;
			}
		}

		public List<RsoCheckBoxDistanceDefinition> Distances
		{
			get
			{
				return distances;
			}
			set
			{
				distances = value;
			}
		}
	}

	/// <summary>
	/// A single distance rule. Constructors that leave out a member keep its default: direction at
	/// the enum's zero value, distance 0 and count 1.
	/// </summary>
	public class RsoCheckBoxDistanceDefinition
	{
		private CheckBoxDirection direction;
		private double distance;
		/// <summary>
		/// The default of 1 passes through unchanged, and a count of 0 or less reaches the engine
		/// as -1.
		/// </summary>
		private int count = 1;

		public RsoCheckBoxDistanceDefinition()
		{
		}

		public RsoCheckBoxDistanceDefinition(CheckBoxDirection direction)
		{
			this.direction = direction;
		}

		public RsoCheckBoxDistanceDefinition(double distance)
		{
			this.distance = distance;
		}

		public RsoCheckBoxDistanceDefinition(CheckBoxDirection direction, double distance, int count)
		{
			this.direction = direction;
			this.distance = distance;
			this.count = count;
		}

		public CheckBoxDirection Direction
		{
			get
			{
				return direction;
			}
			set
			{
				direction = value;
			}
		}

		public double Distance
		{
			get
			{
				return distance;
			}
			set
			{
				distance = value;
			}
		}

		public int Count
		{
			get
			{
				return count;
			}
			set
			{
				count = value;
			}
		}
	}

	public class RsoCheckBoxProjectCreator : IRsoProjectCreator
	{

		#region IRsoProjectCreator Members

		public PProject CreateProject(RsoFieldDescription fieldDescription)
		{
			var description = fieldDescription as RsoCheckBoxFieldDescription;
			if (description == null)
			{
				throw new ArgumentOutOfRangeException("Creating project failed, wrong type of fieldDescription");
			}
			var messageHandler = RsoMessageHandler.Instance;

            var project = PProject.FromString("<?xml version='1.0' encoding='ISO-8859-1'?><_Project><_Collection Name='Libraries'><_Library Type='Dll' BaseName='ImageProcess'/><_Library Type='Dll' BaseName='ImageProcess2'/><_Library Type='Dll' BaseName='Recognition'/></_Collection></_Project>");
            var formOperator = project.InsertMember("FormOperator", "Operator") as FormOperator;
			var formRecoOperator = formOperator.Forms.InsertFormRecoOperator("Unknown");
			// This is the only reco operator in the form, which is why SetRuntimeParameter can
			// fetch it as PRecoOperator(0).
			var checkBoxField = formRecoOperator.RecoOperators.InsertCheckBoxField("CheckBoxField");
            if (fieldDescription.CoordinatesToOriginalImage)
            {
                formOperator.ResultCoordinates = FormOperator.EResultCoordinates.WorkItem;
            }
            else
            {
                formOperator.ResultCoordinates = FormOperator.EResultCoordinates.SegmentationRectangle;
            }
            if (!string.IsNullOrEmpty(fieldDescription.Country))
            {
                formOperator.Country = fieldDescription.Country;
            }
            RsoHelper.SetRecoStarFieldZone(fieldDescription, checkBoxField.Zone);
            try
            {
                // note: 0 would result in -1 anyway, but we need the -1 (unconstrained) in particular for MinWidth/Height if MaxHeight is checkbox width/height
                // with minWidth = 0, and we need it for MaxWidth = 0 if we really need a 'Minimum' constraint for the size, but don't try to constrain the max size.
                // anyway, this must be -1 (NOLIMIT=-1) if unset.
                if (description.MinWidth > 0)
                {
                    // For example, MinWidth 0 with a positive MaxWidth sets only an upper bound,
                    // since the minimum becomes -1.
                    checkBoxField.CheckBoxMinWidth = (CheckBoxField.ECheckBoxSize)RsoHelper.GetHundredthMM(description.MinWidth);
                }
                else checkBoxField.CheckBoxMinWidth = (CheckBoxField.ECheckBoxSize)(-1);
                if (description.MaxWidth > 0)
                {
                    checkBoxField.CheckBoxMaxWidth = (CheckBoxField.ECheckBoxSize)RsoHelper.GetHundredthMM(description.MaxWidth);
                }
                else checkBoxField.CheckBoxMaxWidth = (CheckBoxField.ECheckBoxSize)(-1);
                if (description.MinHeight > 0) 
                {
                    checkBoxField.CheckBoxMinHeight = (CheckBoxField.ECheckBoxSize)RsoHelper.GetHundredthMM(description.MinHeight);
                }
                else checkBoxField.CheckBoxMinHeight = (CheckBoxField.ECheckBoxSize)(-1);
                if (description.MaxHeight > 0)
                {
                    checkBoxField.CheckBoxMaxHeight = (CheckBoxField.ECheckBoxSize)RsoHelper.GetHundredthMM(description.MaxHeight);
                }
                else checkBoxField.CheckBoxMaxHeight = (CheckBoxField.ECheckBoxSize)(-1);
            }
            catch (Exception e)
            {
                // All four size conversions share this one handler, so the message does not say
                // which bound failed.
                throw new ArgumentOutOfRangeException(String.Format("RsoCheckBoxProjectCreator: min/max width/height out of range (0 - 32767) [{0}].", e.Message));
            }
            try
            {
                // A conversion failure in GetRecoStarConfidence is rethrown with its original
                // message inside.
                checkBoxField.Confidence = RsoHelper.GetRecoStarConfidence(description.MinConfidence);
            }
            catch (Exception e)
            {
                throw new ArgumentOutOfRangeException(String.Format("RsoCheckBoxProjectCreator: Minimum confidence out of range (0 - 100) [{0}].", e.Message));
            }
            // Enum-to-enum casts go by underlying integer value, so CheckBoxPreprintedMode and
            // CheckBoxMarkMode must keep the same numbers as the CheckBoxField enums.
            checkBoxField.Preprinted = (CheckBoxField.EPreprinted)description.Preprinted;
			checkBoxField.MarkMode = (CheckBoxField.EMarkMode)description.MarkMode;

			
			// A null list is skipped and an empty list adds no distances.
			if(description.Distances!=null)
			{
				for (int i = 0; i < description.Distances.Count; i++)
				{
					var rDescription = description.Distances[i];
					// The index is shared across both directions, so a list of H, V, H gives
					// CheckBoxDistance0 and CheckBoxDistance2 under horizontal and
					// CheckBoxDistance1 under vertical.
					var name = String.Format("CheckBoxDistance{0}", i);

					// Every direction other than Horizontal, including the enum's default value,
					// is treated as vertical.
					if(rDescription.Direction == CheckBoxDirection.Horizontal)
					{ 
						checkBoxField.HorizontalDistances.InsertCheckBoxDistanceDescription(name);
						SetRecoStarDistanceDescription(rDescription, checkBoxField.HorizontalDistances.CheckBoxDistanceDescription(name));
					}
					else
					{
						checkBoxField.VerticalDistances.InsertCheckBoxDistanceDescription(name);
						SetRecoStarDistanceDescription(rDescription, checkBoxField.VerticalDistances.CheckBoxDistanceDescription(name));
					}
				}
			}

			return project;
		}

        public void SetRuntimeParameter(RsoFieldDescription fieldDescription, PProject project)
        {
            // Assumes the layout from CreateProject, where the checkbox is the first and only reco
            // operator in the form "Unknown".
            var checkBox = ((FormOperator)project.Operator).Forms.FormRecoOperator("Unknown").RecoOperators.PRecoOperator(0) as CheckBoxField;
            RsoHelper.SetRecoStarFieldZone(fieldDescription, checkBox.Zone);
        }
        #endregion

        /// <summary>
        /// Copies one distance rule into the engine's description: the distance is converted and
        /// cast to the enum, a count of 3 stays 3, and a count of 0 becomes -1. Any failure names
        /// the description, such as CheckBoxDistance2, in the ArgumentOutOfRangeException.
        /// </summary>
        private void SetRecoStarDistanceDescription(RsoCheckBoxDistanceDefinition distanceDefinition, CheckBoxDistanceDescription recostarDistanceDescription)
		{
            try
            {
                recostarDistanceDescription.Distance = (CheckBoxDistanceDescription.EDistance)RsoHelper.GetHundredthMM(distanceDefinition.Distance);
                if (distanceDefinition.Count > 0)
                {
                    recostarDistanceDescription.Count = distanceDefinition.Count;
                }
                else
                {
                    recostarDistanceDescription.Count = -1;
                }
            }
            catch (Exception e)
            {
                throw new ArgumentOutOfRangeException(String.Format("RsoCheckBoxProjectCreator: Box distance description {0} out of range [{1}].", recostarDistanceDescription.Name, e.Message));
            }
 		}
	}
}
