/*
 * Turns a barcode field description into a recognition engine project and later updates that
 * project's zone for each run. CreateProject parses a fixed XML skeleton listing the image
 * processing and recognition libraries, adds a form operator, a form reco operator named "Unknown"
 * and one barcode field, then copies the coordinate mode, country, zone, enabled types and barcode
 * settings into it. SetRuntimeParameter finds the field again through that exact structure, so it
 * expects a project built by CreateProject. Engine rejections of out-of-range values come back as
 * ArgumentOutOfRangeException carrying the engine's message.
 */
using System;

using RecoStar;
using RecoStar.Parameter.Recognition;

namespace RsoApi
{
    /// <summary>
    /// Project Creator for barcode areas
    /// </summary>
    public class RsoBarCodeProjectCreator : IRsoProjectCreator
    {
        /// <summary>
        /// Creates a project for a given area
        /// </summary>
        public PProject CreateProject(RsoFieldDescription fieldDescription)
        {
            RsoBarCodeFieldDescription barCodeFieldDescription = fieldDescription as RsoBarCodeFieldDescription;
            if (barCodeFieldDescription == null)
            {
                // Any other description type ends here, and so does null, since the as cast yields
                // null for both.
                throw new ArgumentOutOfRangeException("Creating project failed, wrong type of fieldDescription");
            }

            RsoMessageHandler messageHandler = RsoMessageHandler.Instance;

            // The skeleton only declares the libraries; the operators and the field are added by
            // the calls below.
            PProject project = PProject.FromString("<?xml version='1.0' encoding='ISO-8859-1'?><_Project><_Collection Name='Libraries'><_Library Type='Dll' BaseName='ImageProcess'/><_Library Type='Dll' BaseName='ImageProcess2'/><_Library Type='Dll' BaseName='Recognition'/></_Collection></_Project>");

            // The names "Operator", "Unknown" and "BarCodeField" set up the path
            // SetRuntimeParameter follows later.
            FormOperator formOperator = project.InsertMember("FormOperator", "Operator") as FormOperator;
            FormRecoOperator formRecoOperator = formOperator.Forms.InsertFormRecoOperator("Unknown");
            BarCodeField barCodeField = formRecoOperator.RecoOperators.InsertBarCodeField("BarCodeField");

            // WorkItem is chosen when the description asks for coordinates on the original image,
            // SegmentationRectangle otherwise.
            if (fieldDescription.CoordinatesToOriginalImage) formOperator.ResultCoordinates = FormOperator.EResultCoordinates.WorkItem;
            else formOperator.ResultCoordinates = FormOperator.EResultCoordinates.SegmentationRectangle;

            // An empty or null country leaves the operator's own value unchanged.
            if (!string.IsNullOrEmpty(fieldDescription.Country)) formOperator.Country = fieldDescription.Country;

            RsoHelper.SetRecoStarFieldZone(fieldDescription, barCodeField.Zone);

            SetBarCodeTypeEnabled(barCodeFieldDescription, barCodeField);

            try
            {
                // Each ranged setter is wrapped separately so the message names the setting that
                // failed, e.g. a NumberBarCodes of 150 the engine rejects yields the "Number of
                // barcodes" message with the engine's text in brackets.
                barCodeField.NumberBarCodes = barCodeFieldDescription.NumberBarCodes;
            }
            catch (System.Exception e)
            {
                throw new ArgumentOutOfRangeException(string.Format("RsoBarCodeProjectCreator: Number of barcodes out of range (0 - 100) [{0}].", e.Message));
            }
            barCodeField.VerifyChecksum = barCodeFieldDescription.VerifyChecksum;
            barCodeField.FixedLength = barCodeFieldDescription.FixedLength;
            try
            {
                barCodeField.Length = barCodeFieldDescription.Length;
            }
            catch (System.Exception e)
            {
                throw new ArgumentOutOfRangeException(string.Format("RsoBarCodeProjectCreator: Barcode length out of range (0 - 100) [{0}].", e.Message));
            }
            try
            {
                barCodeField.ImageQuality = barCodeFieldDescription.ImageQuality;
            }
            catch (System.Exception e)
            {
                throw new ArgumentOutOfRangeException(string.Format("RsoBarCodeProjectCreator: Image quality out of range (1 - 10) [{0}].", e.Message));
            }
            // Numeric casts, correct only while the local enums and the engine enums keep the same
            // member order.
            barCodeField.SpotFilter = (BarCodeField.ESpotFilter)barCodeFieldDescription.SpotFilter;
            barCodeField.SearchOrder = (BarCodeField.ESearchOrder)barCodeFieldDescription.SearchOrder;
            barCodeField.HorizontalBarCodes = barCodeFieldDescription.HorizontalBarCodes;
            barCodeField.VerticalBarCodes = barCodeFieldDescription.VerticalBarCodes;
            barCodeField.SkewedBarCodes = barCodeFieldDescription.SkewedBarCodes;
            try
            {
                barCodeField.UserDefinedWidth = barCodeFieldDescription.UserDefinedWidth;
            }
            catch (System.Exception e)
            {
                throw new ArgumentOutOfRangeException(string.Format("RsoBarCodeProjectCreator: User defined width out of range (0 - 10000000000) [{0}].", e.Message));
            }
            try
            {
                barCodeField.UserDefinedHeight = barCodeFieldDescription.UserDefinedHeight;
            }
            catch (System.Exception e)
            {
                throw new ArgumentOutOfRangeException(string.Format("RsoBarCodeProjectCreator: User defined height out of range (0 - 10000000000) [{0}].", e.Message));
            }
            return project;
        }

        /// <summary>
        /// Updates the zone for the project
        /// </summary>
        public void SetRuntimeParameter(RsoFieldDescription fieldDescription, PProject project)
        {
            // Takes the first reco operator of form "Unknown", which is the barcode field inserted
            // by CreateProject.
            BarCodeField barCodeField =
                (project.Operator as FormOperator).Forms.FormRecoOperator("Unknown").RecoOperators.PRecoOperator(0) as BarCodeField;

            // Only the zone changes per run; other settings need a new project from CreateProject.
            RsoHelper.SetRecoStarFieldZone(fieldDescription, barCodeField.Zone);
        }
        /// <summary>
        /// Set the search barCodeTypes enabled 
        /// </summary>
        public static void SetBarCodeTypeEnabled(RsoBarCodeFieldDescription barCodeFieldDescription, BarCodeField barCodeField)
        {
            // Relies on BarCodeType values running from 0 without gaps, so i serves both as the
            // enum value and as the array index.
            int number_types = Enum.GetNames(typeof(BarCodeType)).Length;
            for (int i = 0; i < number_types; i++)
            {
                string name = Enum.GetName(typeof(BarCodeType), i);
                // Example: i = 1 gives the name "Code128", the engine's index for that flag, and
                // the description's flag barCodeTypes[1].
                int index = barCodeField.BarCodeTypes.GetFlagIndex(name);
                bool enabled = barCodeFieldDescription.BarCodeTypes[i];
                barCodeField.BarCodeTypes.SetFlagValue(index, enabled);
            }
        }

    }
}
