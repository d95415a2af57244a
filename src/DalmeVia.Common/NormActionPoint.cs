namespace DalmeVia.Common
{
    /// <summary>
    /// Enumeration of all normalization action point names which are used to create the H-Columns in TID.
    /// </summary>
    public enum NormActionPoint
    {
        /// <summary>
        /// Action point before the invoice document is exported to SAP.
        /// </summary>
        ExpSAP,

        /// <summary>
        /// Conditional action point in case the invoice document is directly normalized in the capture.
        /// </summary>
        Validation,

        /// <summary>
        /// Action point of the normalization result reported back to pulser.
        /// </summary>
        Display,

        /// <summary>
        /// Action point before the invoice document reaches the pre-vote screen.
        /// </summary>
        PreVote,

        /// <summary>
        /// Action point before the invoice document reaches the I/C.
        /// </summary>
        IcVerification,

        /// <summary>
        /// Action point before the invoice document is exported to the Validation.
        /// </summary>
        ExpVal,

        /// <summary>
        /// Action point before the invoice document is exported to the Validation, _Conf rules were applied
        /// </summary>
        ExpValMinus,

        /// <summary>
        /// Action point of the extraction.
        /// </summary>
        PreInvoiceNorm,

        /// <summary>
        /// Action point before an OCR value of the raw data is looked up (InvoiceCENTER.Data).
        /// </summary>
        BeforePatternCheck,
        Reading,
        PostDocument,
        FinalizeCurrentDocument,
        TABLECELL,
        ltNoCheck,
        ltUseAsIs,
        TransformOutput,
        VoteData,
        // the verification transformer's (125) steps that filter invalid characters or have no name
        FilterInvalidChars,
        Unknown
    }
}
