namespace DalmeVia.Common
{
    /// <summary>
    /// How an invoice's company code is found: typed in, detected (with or without the purchase
    /// order), fixed, taken from the archive document type, determined from the order, or set in
    /// the capture task pane.
    /// </summary>
    public enum CompanyCodeDetectionType
    {
        manually,
        automatic,
        automaticInclPO,
        fix,
        archiveDocumentType,
        systemDetermined,
        CaptureTaskPane
    }
}
