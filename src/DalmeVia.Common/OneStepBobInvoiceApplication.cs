using System;
using System.Xml.Serialization;
using Bob;
using IXRARIX.Base;

namespace DalmeVia.Common
{
    /// <summary>
    /// The server class for the BobInvoice1Step application.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(BobInvoiceApplication))]
    public class OneStepBobInvoiceApplication : BobInvoiceApplication
    {
        /// <summary>
        /// The display name of the Solution 
        /// </summary>
        public static string SolutionDisplayName
        {
            // Static, so the name can be read without an instance. The value is a fixed literal,
            // so every caller gets the same text regardless of language or cloud setting.
            get
            {
                // Changing this string changes the name shown for the solution wherever it is
                // displayed.
                return "OneStepBobInvoice";
            }
        }

        /// <summary>
        /// Constructor for new BobInvoice1StepServerAppl
        /// </summary>
        public OneStepBobInvoiceApplication() : base()
        {
        }

        /// <summary>
        /// Constructor that binds this server instance to its orchestration application instance.
        /// </summary>
        /// <param name="lang">Language key of transaction</param>
        /// <param name="cloud">Flag if solution is in rso cloud</param>
        public OneStepBobInvoiceApplication(RsoApi.Language lang, bool cloud)
            : base(new Bob.OneStepBobInvoiceApplication(MemberParams.formatInterpretationList), new OneStepBobInvoiceDocument(), lang, cloud)
        {
        }
    }
}
