/*
 * Builds a RecoStar full-page recognition project from a full-page field description, and later
 * refreshes that project's zone. CreateProject parses the fixed library project string and inserts
 * a full-page operator named "Operator" that holds one full-page field. It then copies the
 * coordinates mode, country, zone, character set, reader, processing mode, context, trigram,
 * dictionary and pass-through settings onto them. SetRuntimeParameter expects a project built this
 * way and updates only the field zone.
 */
using RecoStar;
using System;

namespace RsoApi
{
    public class RsoFullPageProjectCreator : IRsoProjectCreator
    {
        
        public PProject CreateProject( RsoFieldDescription fieldDescription )
        {
            // The as-cast gives null both for a null argument and for any other description type,
            // so both cases end in the exception below.
            RsoFullPageFieldDescription desc = fieldDescription as RsoFullPageFieldDescription;
            if (desc == null)
            {
                throw new ArgumentOutOfRangeException("Creating project failed, wrong type of fieldDescription");
            }

            // This is the current thread's handler; it is read here only to put its last RecoStar
            // error text into the exception messages.
            RsoMessageHandler messageHandler = RsoMessageHandler.Instance;

            PProject project = PProject.FromString( RsoHelper.RecoStarProjectString );
            if (project == null)
            {
                throw new System.Exception(string.Format("Creating PProject.FromString failed, project is null. LastErrorMessage: {0}", messageHandler.LastErrorMessage));
            }

            RecoStar.Parameter.Recognition.FullPageOperator fpOperator = project.InsertMember( "FullPageOperator", "Operator" ) as RecoStar.Parameter.Recognition.FullPageOperator;
            RecoStar.Parameter.Recognition.FullPageField fullPageField = fpOperator.InsertFullPageField();

            if (project.Operator == null)
            {
                throw new System.Exception(string.Format("Creating PProject.FromString failed, project.Operator is null. LastErrorMessage: {0}", messageHandler.LastErrorMessage));
            }

            if (fieldDescription.CoordinatesToOriginalImage)
                fpOperator.ResultCoordinates = RecoStar.Parameter.Recognition.FullPageOperator.EResultCoordinates.eImage;
            else
                fpOperator.ResultCoordinates = RecoStar.Parameter.Recognition.FullPageOperator.EResultCoordinates.eField;
            // A null or empty country leaves the operator's own country setting untouched.
            if (!string.IsNullOrEmpty(fieldDescription.Country))
            {
                fpOperator.Country = fieldDescription.Country;
            }
            // The zone unit is set to mm, and each of left, top, width and height is multiplied by
            // 100 and rounded, e.g. a left of 56.78 becomes 5678.
            RsoHelper.SetRecoStarFieldZone(fieldDescription, fullPageField.Zone);
            if (!string.IsNullOrEmpty(desc.CharacterSet))
            {
                // The brackets are stripped, backslash, ] and - are escaped, and the brackets are
                // added back, e.g. "[0-9]" becomes "[0\-9]"; RC_SET then limits output to that
                // set, while an empty set turns the restriction off.
                fullPageField.CharacterSet = RsoHelper.GetRecoStarCharacterSet(desc.CharacterSet);
                fullPageField.RestrictOutputToCharacterSet = RecoStar.Parameter.Recognition.FullPageField.ERestrictOutputToCharacterSet.RC_SET;
            }
            else
            {
                fullPageField.RestrictOutputToCharacterSet = RecoStar.Parameter.Recognition.FullPageField.ERestrictOutputToCharacterSet.RC_OFF;
            }
            // This is a numeric cast, so desc.Reader must share its underlying values with
            // EReaderSelection.
            fullPageField.ReaderSelection = (RecoStar.Parameter.Recognition.IcrField.EReaderSelection)desc.Reader;
            // Any mode other than the four mapped ones falls back to eVote.
            fullPageField.ProcessingMode = RsoHelper.GetRecoStarProcessingMode(desc.ETextMode);
            if (desc.UseLogicalContext)
                fullPageField.LogicalContext = RecoStar.Parameter.Recognition.FullPageField.ELogicalContext.LC_ON;
            else
                fullPageField.LogicalContext = RecoStar.Parameter.Recognition.FullPageField.ELogicalContext.LC_OFF;
            if (desc.UseTrigrams)
                fullPageField.TrigramMode = RecoStar.Parameter.Recognition.FullPageField.ETrigramMode.TM_STANDARD;
            else
                fullPageField.TrigramMode = RecoStar.Parameter.Recognition.FullPageField.ETrigramMode.TM_OFF;
            fullPageField.DictionaryFileName = desc.DictionaryFileName;
            // Only, On and Receive each pick a stored pass-through string; any other mode gives an
            // empty string.
            fullPageField.PassThrough = RsoHelper.GetPassThroughString(desc.LineImagesMode);

            return project;
        }

        public void SetRuntimeParameter(RsoFieldDescription fieldDescription, PProject project)
        {
            // Throws InvalidCastException if the operator is not a full-page operator; only the
            // zone is rewritten, so every other setting from CreateProject stays.
            RecoStar.Parameter.Recognition.FullPageField fullPageField = ((RecoStar.Parameter.Recognition.FullPageOperator)project.Operator).TextField;
            RsoHelper.SetRecoStarFieldZone(fieldDescription, fullPageField.Zone);
        }
    }
}
