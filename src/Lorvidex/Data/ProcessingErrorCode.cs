namespace Lorvidex.Data
{
    /// <summary>
    /// The user reject values start at 4. The values below them are processing failures.
    /// </summary>
    public enum ProcessingErrorCode
    {
        DataPoolError=0,
        ImageError=1,
        ScriptingError=2,
        InternalError=3,
        UserRejectDelete=4,
        UserRejectRescan=5,
        UserReject=6,
        // the failures the SAP connector reports with their own SAP codes
        DocTypeNotFoundOrCancelled=7,
        ProcessingError=8,
        TechnicalError=9,
        MissingValidationTempalte=10,
        RecognitionError=11,
        ImageNotFound=12,
        NoMasterRecord=13,
    }
}
