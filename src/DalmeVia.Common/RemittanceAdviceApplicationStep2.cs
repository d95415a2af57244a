namespace DalmeVia.Common
{
    using System;
    using System.Xml.Serialization;
    using Bob;
    using RsoApi;
    using IXRARIX.Base; 

    /// <summary>
    /// Holds specific remittance advice VbA functionality.
    /// The VbA file uses this class as follows:
    /// Public Sub OnVbaPrepareForm(form as Document)
    ///    CType(app,RemittanceAdviceApplication).ConfigureEnvironment(CType(doc, Project))
    /// End Sub
    /// </summary>
    public class RemittanceAdviceApplicationStep2 : BCCApplication
    {
        /// <summary>
        /// This channel name differs from the first step's name, so the two steps write to separate
        /// output channels.
        /// </summary>
        private static String outputChannelName = "RemittanceAdviceApplicationStep2";
        
        /// <summary>
        /// The solution display name used in the selection form (CoreSolutionSelectForm.cs) - or
        /// the "Solution" drop-down-menu in RightFax and RightClient
        /// </summary>
        public static String SolutionDisplayName
        {
            // The display name separates this step from "Remittance advice" in the solution
            // selection.
            get { return "Remittance advice step2"; }
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public RemittanceAdviceApplicationStep2() :
            base(new Bob.RemittanceAdviceStep2Application(), new RemittanceAdviceDocument(), outputChannelName, false)
        {
        }

        /// <summary>
        /// Constructor used from BCC GUI
        /// </summary>
        public RemittanceAdviceApplicationStep2(RsoApi.Language lang, Boolean cloud) :
            base(new Bob.RemittanceAdviceStep2Application(IXRARIX.Base.MemberParams.formatInterpretationList), new RemittanceAdviceDocument(), outputChannelName, lang, cloud)
        {
        }

        protected override void SetFieldProperties(OutputField of)
        {
            String fullOutputFieldName = of.Name;
            if (of.Parent != null)
            {
                fullOutputFieldName = of.Parent.Name + of.Name;
            }
            // Only the two matcher fields are configured here, and every other field name passes
            // through unchanged.
            switch (fullOutputFieldName)
            {
                case "PayerMatcher":
                    // Both matchers use order 0, are optional and use a regular expression control
                    // to hold the matching patterns.
                    SetValidationProperties(of, false, 0, false, ControlType.RegExp);
                    break;
                    
                case "ReceiverMatcher":
                    SetValidationProperties(of, false, 0, false, ControlType.RegExp);
                    break;
            }
        }
    }
}
