/*
 * Byte-valued kinds of temporary data. Unnumbered members continue from the previous value, so
 * Fields is 101, LogStart 3 and TMP_RESULT 13.
 */
namespace ContSelfAdapt
{
    public enum TmpDataType : byte
    {
        MultiBlob = 200,

        MetaData = 100,

        Fields,

        FullText,

        Val = 2,

        LogStart,

        LogStop,

        FbMetaData,

        FbFulltext,

        FbAnalyseResult,

        FileContent,

        ExportLayout,

        LayoutModel,

        GEOWORDS,

        TMP_IMAGE,

        TMP_RESULT
    }
}
