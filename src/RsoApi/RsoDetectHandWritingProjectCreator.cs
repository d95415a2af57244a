/*
 * Detects handwriting in a zone. The description adds nothing to the base settings, and the
 * creator builds a project holding one DetectHandWritingField in the form "Unknown", with the
 * country and coordinate mode set as in the other creators. SetRuntimeParameter later fetches that
 * field by index 0 and only updates its zone.
 */
using System;
using RecoStar;
using RecoStar.Parameter.Recognition;

namespace RsoApi
{
	[RsoProjectCreatorType ("RsoApi.RsoDetectHandWritingProjectCreator")]
	public class RsoDetectHandWritingFieldDescription : RsoFieldDescription
	{
	}

	public class RsoDetectHandWritingProjectCreator : IRsoProjectCreator
	{
		#region IRsoProjectCreator Members

		public PProject CreateProject (RsoFieldDescription fieldDescription)
		{
			var description = fieldDescription as RsoDetectHandWritingFieldDescription;
			if(description == null)
			{
				throw new ArgumentOutOfRangeException("Creating project failed, wrong type of fieldDescription");
			}
			var messageHandler = RsoMessageHandler.Instance;

			var project = PProject.FromString("<?xml version='1.0' encoding='ISO-8859-1'?><_Project><_Collection Name='Libraries'><_Library Type='Dll' BaseName='ImageProcess'/><_Library Type='Dll' BaseName='ImageProcess2'/><_Library Type='Dll' BaseName='Recognition'/></_Collection></_Project>");
			var formOperator = project.InsertMember("FormOperator", "Operator") as FormOperator;
			var formRecoOperator = formOperator.Forms.InsertFormRecoOperator("Unknown");
            if (!string.IsNullOrEmpty(fieldDescription.Country))
            {
                formOperator.Country = fieldDescription.Country;
            }
			
            if (fieldDescription.CoordinatesToOriginalImage)
			{
				formOperator.ResultCoordinates = FormOperator.EResultCoordinates.WorkItem;
			}
			else
			{
				formOperator.ResultCoordinates = FormOperator.EResultCoordinates.SegmentationRectangle;
			}
			// The field is inserted as the only reco operator, which is what PRecoOperator(0) in
			// SetRuntimeParameter relies on.
			var detectHWField = (DetectHandWritingField)formRecoOperator.RecoOperators.InsertMember("DetectHandWritingField", "DetectHandWritingField");
			RsoHelper.SetRecoStarFieldZone(description, detectHWField.Zone);
			
			return project;
		}

        public void SetRuntimeParameter(RsoFieldDescription fieldDescription, PProject project)
        {
            // The "as" cast yields null if the first operator is not a DetectHandWritingField.
            var readField = ((FormOperator)project.Operator).Forms.FormRecoOperator("Unknown").RecoOperators.PRecoOperator(0) as DetectHandWritingField;
            RsoHelper.SetRecoStarFieldZone(fieldDescription, readField.Zone);
        }

		#endregion
	}
}
