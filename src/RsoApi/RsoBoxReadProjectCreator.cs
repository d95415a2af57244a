/*
 * Builds a recognition project that finds a row of boxes and reads the text inside them.
 * CreateProject checks the description type and loads a base project from an XML string that lists
 * three libraries. It adds a form operator holding one form named "Unknown", with a BoxSearchField
 * as its field registration. It then copies the zone, box spacing, result geometry and box areas
 * into that field, adds a read field through RsoTextProjectCreator and places the read zone
 * relative to the found component. SetRuntimeParameter depends on that layout and only refreshes
 * the search zone.
 */
using System;
using RecoStar;
using RecoStar.Parameter;
using RecoStar.Parameter.Recognition;
using DrabeTix.Diagnostics.Tracing;

namespace RsoApi
{
	public class RsoBoxReadProjectCreator : IRsoProjectCreator
	{
		#region IRsoProjectCreator Members

		public PProject CreateProject (RsoFieldDescription fieldDescription)
		{
			// The "as" cast gives null for a null argument or any other description subtype, and
			// both cases end in the ArgumentOutOfRangeException below.
			var description = fieldDescription as RsoBoxReadFieldDescription;
			if(description == null)
			{
				throw new ArgumentOutOfRangeException("Creating project failed, wrong type of fieldDescription");
			}
			var messageHandler = RsoMessageHandler.Instance;

            var project = PProject.FromString("<?xml version='1.0' encoding='ISO-8859-1'?><_Project><_Collection Name='Libraries'><_Library Type='Dll' BaseName='ImageProcess'/><_Library Type='Dll' BaseName='ImageProcess2'/><_Library Type='Dll' BaseName='Recognition'/></_Collection></_Project>");
            // The member is named "Operator" so that SetRuntimeParameter can reach it again
            // through project.Operator and cast it back to FormOperator.
            var formOperator = project.InsertMember("FormOperator", "Operator") as FormOperator;
			// SetRuntimeParameter looks the form up again by this exact name, "Unknown".
			var formRecoOperator = formOperator.Forms.InsertFormRecoOperator("Unknown");
            // WorkItem puts result coordinates in the frame of the whole input image, and
            // SegmentationRectangle keeps them relative to the zone.
            if (fieldDescription.CoordinatesToOriginalImage)
            {
                formOperator.ResultCoordinates = FormOperator.EResultCoordinates.WorkItem;
            }
            else
            {
                formOperator.ResultCoordinates = FormOperator.EResultCoordinates.SegmentationRectangle;
            }
            // A null or empty Country leaves the operator's own country setting in place.
            if (!string.IsNullOrEmpty(fieldDescription.Country))
            {
                formOperator.Country = fieldDescription.Country;
            }
			// Inserted as the member "FieldRegistration", which is the property
			// SetRuntimeParameter reads to find this field.
			var searchField = (BoxSearchField) formRecoOperator.InsertMember("BoxSearchField", "FieldRegistration");
			RsoHelper.SetRecoStarFieldZone(fieldDescription, searchField.Zone);
            try
            {
                // The converted value is cast straight to the enum, and any exception from the
                // conversion or the cast is rethrown as ArgumentOutOfRangeException with the
                // original message inside.
                searchField.BoxMinSpace = (BoxSearchField.EBoxMinSpace)RsoHelper.GetHundredthMM(description.BoxMinSpace);
            }
            catch (Exception e)
            {
                throw new ArgumentOutOfRangeException(String.Format("RsoBoxReadProjectCreator: Box minimum space out of range [{0}].", e.Message));
            }
            searchField.Closed = description.Closed;
			// Result geometry must be set here, because the read zone below uses
			// ResultGeometry.Height.
			SetResultGeometry(description, searchField);

			if (description.BoxAreas != null)
			{
				// Each item's list index goes into its name, so a list of definition, distance,
				// definition gives BoxArea0, BoxAreaDistance1 and BoxArea2, and the names stay
				// unique and in order.
				for (var areaNo = 0; areaNo < description.BoxAreas.Count; areaNo++)
				{
					if (description.BoxAreas[areaNo] is RsoBoxAreaDefinition)
					{
						var boxAreaDefinition = (RsoBoxAreaDefinition) description.BoxAreas[areaNo];						
						var name = String.Format("BoxArea{0}", areaNo);
						searchField.BoxAreas.InsertBoxArea(name);
						// The new item is fetched back by name so that its size and count can be
						// set.
						var boxArea = (BoxArea) searchField.BoxAreas.PBoxAreaItem(name);
                        try
                        {
                            boxArea.Width = (BoxArea.ESize)RsoHelper.GetHundredthMM(boxAreaDefinition.Width);
                            boxArea.Height = (BoxArea.ESize)RsoHelper.GetHundredthMM(boxAreaDefinition.Height);
                            boxArea.BoxCount = boxAreaDefinition.BoxCount;
                        }
                        catch (Exception e)
                        {
                            throw new ArgumentOutOfRangeException(String.Format("RsoBoxReadProjectCreator: Box area definition {0} incorrect [{1}].", areaNo, e.Message));
                        }
					}
					else if (description.BoxAreas[areaNo] is RsoBoxAreaDistance)
					{
						var boxAreaDistance = (RsoBoxAreaDistance) description.BoxAreas[areaNo];	
						var name = String.Format("BoxAreaDistance{0}", areaNo);
						searchField.BoxAreas.InsertBoxAreaDistance(name);
						var bad = (BoxAreaDistance) searchField.BoxAreas.PBoxAreaItem(name);
                        try
                        {
                            bad.Distance = (BoxAreaDistance.EDistance)RsoHelper.GetHundredthMM(boxAreaDistance.Distance);
                        }
                        catch (Exception e)
                        {
                            throw new ArgumentOutOfRangeException(String.Format("RsoBoxReadProjectCreator: Box area distance {0} out of range [{1}].", areaNo, e.Message));
                        }
					}
					else
					{
						// A null entry also lands here, because "is" is false for null, so one bad
						// entry aborts the whole project.
						throw new ArgumentException(String.Format("RsoBoxReadProjectCreator: Box area {0} is an incorrect class type.", areaNo));
					}
				}
			}

            PFieldOperator readField;
            // The read field goes into the same form as the box search, so it runs on what the
            // registration found.
            readField = RsoTextProjectCreator.InsertReadField(description, formRecoOperator);
			
			// Pos
            PZone pz;
            // Any operator type other than FullPageField or IcrField makes the cast throw
            // InvalidCastException.
            if (readField is FullPageField)
                pz = ((FullPageField)readField).Zone;
            else pz = ((IcrField)readField).Zone; 
			pz.Unit = PZone.EUnit.eMM;
			// the -Top should not be necessary, but seems to be for RSTP?!
			pz.Offset = PZone.EOffset.GlobalRelativeOnComponent;
            pz.Left = 0;
            pz.Top = -RsoHelper.GetHundredthMM(description.ResultGeometry.Height);
            // A zero width and height, with Left 0 and Top set to minus the result height, place
            // the read zone relative to the found component instead of at a fixed size.
            pz.Width = pz.Height = 0;
			
			return project;
		}

        /// <summary>
        /// Only the field zone is refreshed per call; as in CreateProject it goes to the box search
        /// field, the field registration of "Unknown", and the read zone stays relative to it.
        /// </summary>
        public void SetRuntimeParameter(RsoFieldDescription fieldDescription, PProject project)
        {
            var boxSearch = ((FormOperator)project.Operator).Forms.FormRecoOperator("Unknown").FieldRegistration as BoxSearchField;
            RsoHelper.SetRecoStarFieldZone(fieldDescription, boxSearch.Zone);
        }

        /// <summary>
        /// Copies Left, Top, Width and Height one-to-one into PositionX, PositionY, HorizontalX and
        /// VerticalY, each passed through GetHundredthMM.
        /// </summary>
        public static void SetResultGeometry(RsoBoxReadFieldDescription description, BoxSearchField boxSearchField)
        {
            boxSearchField.ResultGeometry.PositionX = RsoHelper.GetHundredthMM(description.ResultGeometry.Left);
            boxSearchField.ResultGeometry.PositionY = RsoHelper.GetHundredthMM(description.ResultGeometry.Top);
            boxSearchField.ResultGeometry.HorizontalX = RsoHelper.GetHundredthMM(description.ResultGeometry.Width);
            boxSearchField.ResultGeometry.VerticalY = RsoHelper.GetHundredthMM(description.ResultGeometry.Height);
        }
		#endregion
	}
}
