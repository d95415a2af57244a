using System.Collections.Generic;
using System.Linq;
namespace Bob
{
    /// <summary>
    /// An Invoice application that uses the BobInvoicePartnersApplication for all
    /// partner extraction steps
    /// </summary>
    public class OneStepBobInvoiceApplication : BobInvoiceApplication
    {
        /// <summary>
        /// See base class description.
        /// </summary>
        public OneStepBobInvoiceApplication()
          : this(IXRARIX.Base.MemberParams.formatInterpretationList)
        { }

        /// <summary>
        /// See base class description.
        /// </summary>
        public OneStepBobInvoiceApplication(string[] cultures)
          : base(cultures)
        {
            // We just add the functions of the Partners application to the list of Bob functions.
            //
            List<BobFunction> functions = base.BobFunctions.ToList();
            // The partner functions are built by a separate application with the same cultures, so
            // they get the same culture setup as the invoice functions.
            BobInvoicePartnersApplication partnerApp = new BobInvoicePartnersApplication(cultures);
            functions.AddRange(partnerApp.BobFunctions);
            // The partner functions are appended after the invoice functions, so they run in that
            // order and keep their own names.
            base.BobFunctions = functions.ToArray();
        }
    }
}
