/*
 * Builds a RecoStar form project that holds one mark-search field, and later refreshes that
 * field's zone. CreateProject parses the fixed library project string and inserts a form operator
 * named "Operator". Under it goes a form recognition operator "Unknown", and under that a
 * mark-search field stored as "FieldRegistration". It then copies the coordinates mode, zone,
 * country, mark type, size limits and result position onto them. SetRuntimeParameter reaches the
 * zone again through those same names, so the names in both methods must stay in step.
 */
using RecoStar;
using System;

namespace RsoApi
{
    public class RsoMarkSearchProjectCreator : IRsoProjectCreator
    {
        
        public PProject CreateProject( RsoFieldDescription fieldDescription )
        {
            // A null argument or any other description type gives null here and ends in the
            // exception below.
            RsoMarkSearchFieldDescription desc = fieldDescription as RsoMarkSearchFieldDescription;
            if (desc == null)
            {
                throw new ArgumentOutOfRangeException("Creating project failed, wrong type of fieldDescription");
            }

            RsoMessageHandler messageHandler = RsoMessageHandler.Instance;
                        
            PProject project = PProject.FromString( RsoHelper.RecoStarProjectString );

            RecoStar.Parameter.Recognition.FormOperator formOp = project.InsertMember( "FormOperator", "Operator" ) as RecoStar.Parameter.Recognition.FormOperator;
            RecoStar.Parameter.Recognition.FormRecoOperator recoOps = formOp.Forms.InsertFormRecoOperator( "Unknown" );
            // The member names "Operator", "Unknown" and "FieldRegistration" are the keys that
            // SetRuntimeParameter uses to reach this field again.
            RecoStar.Parameter.Recognition.MarkSearchField markSearchField = recoOps.InsertMember( "MarkSearchField", "FieldRegistration" ) as RecoStar.Parameter.Recognition.MarkSearchField;

            // WorkItem is chosen when results should refer to the original image; otherwise
            // SegmentationRectangle is used.
            if (fieldDescription.CoordinatesToOriginalImage)
                formOp.ResultCoordinates = RecoStar.Parameter.Recognition.FormOperator.EResultCoordinates.WorkItem;
            else
                formOp.ResultCoordinates = RecoStar.Parameter.Recognition.FormOperator.EResultCoordinates.SegmentationRectangle;

            RsoHelper.SetRecoStarFieldZone(fieldDescription, markSearchField.Zone);
            if (!string.IsNullOrEmpty(fieldDescription.Country))
            {
                formOp.Country = fieldDescription.Country;
            }
            // This is a numeric cast, so MarkType values must match MarkSearchField.EType.
            markSearchField.Type = (RecoStar.Parameter.Recognition.MarkSearchField.EType)desc.Type;
            try
            {
                //RsoHelper.GetHundredthMM return the value of the mm-field as a integer in hundred-mm)
                //The respective properties of the RecoStar should have the same unit...
                if (desc.MinWidth > 0)
                {
                    // A positive limit in mm is multiplied by 100, rounded and cast to the size
                    // enum, e.g. 2.5 mm becomes 250; a zero or negative limit turns that check off
                    // with eDontCheck, and the same rule holds for all four limits.
                    markSearchField.SearchObjectMinWidth = (RecoStar.Parameter.Recognition.MarkSearchField.ESearchObjectSize)RsoHelper.GetHundredthMM(desc.MinWidth);
                }
                else
                {
                    markSearchField.SearchObjectMinWidth = RecoStar.Parameter.Recognition.MarkSearchField.ESearchObjectSize.eDontCheck;
                }
                if (desc.MaxWidth > 0)
                {

                    markSearchField.SearchObjectMaxWidth = (RecoStar.Parameter.Recognition.MarkSearchField.ESearchObjectSize)RsoHelper.GetHundredthMM(desc.MaxWidth);
                }
                else
                {                    
                    markSearchField.SearchObjectMaxWidth = RecoStar.Parameter.Recognition.MarkSearchField.ESearchObjectSize.eDontCheck;
                }
                if (desc.MinHeight > 0)
                {
                    markSearchField.SearchObjectMinHeight = (RecoStar.Parameter.Recognition.MarkSearchField.ESearchObjectSize)RsoHelper.GetHundredthMM(desc.MinHeight);
                }
                else
                {
                    markSearchField.SearchObjectMinHeight = RecoStar.Parameter.Recognition.MarkSearchField.ESearchObjectSize.eDontCheck;
                }
                if (desc.MaxHeight > 0)
                {
                    markSearchField.SearchObjectMaxHeight = (RecoStar.Parameter.Recognition.MarkSearchField.ESearchObjectSize)RsoHelper.GetHundredthMM(desc.MaxHeight);
                }
                else
                {
                    markSearchField.SearchObjectMaxHeight = RecoStar.Parameter.Recognition.MarkSearchField.ESearchObjectSize.eDontCheck;
                }
            }
            catch (Exception e)
            {
                // Any exception raised while setting the four limits is replaced by an
                // ArgumentOutOfRangeException whose text includes the original message.
                throw new ArgumentOutOfRangeException(string.Format("RsoMarkSearchProjectCreator: min/max width/height out of range (0 - 32767) [{0}].", e.Message));
            }
            // The position is set after the try block, so exceptions raised here are not
            // rewrapped.
            SetPosition(desc, markSearchField);
            return project;
        }

        public void SetRuntimeParameter(RsoFieldDescription fieldDescription, PProject project)
        {
            // The casts throw InvalidCastException when the operator or the Zone parameter has
            // another type; only the zone is rewritten.
            RecoStar.Parameter.PZone zone = (RecoStar.Parameter.PZone)((RecoStar.Parameter.Recognition.FormOperator)project.Operator).Forms.FormRecoOperator("Unknown").FieldRegistration.GetParameter("Zone");

            RsoHelper.SetRecoStarFieldZone(fieldDescription, zone);
        }
        
        /// <summary>
        /// This method is to set the result position of the search mark field using the field description.
        /// </summary>
        /// <param name="description">field description</param>
        /// <param name="markSearchField">mark search field to be set</param>
        public static void SetPosition(RsoMarkSearchFieldDescription description, RecoStar.Parameter.Recognition.MarkSearchField markSearchField)
        {
            // Both coordinates go through the same times-100 rounding, e.g. a position of (10.5,
            // 3.25) becomes (1050, 325).
            markSearchField.ResultPosition.X = RsoHelper.GetHundredthMM(description.Position.X);
            markSearchField.ResultPosition.Y = RsoHelper.GetHundredthMM(description.Position.Y);
        }
    }
}
