/*
 * Names the settings a UI profile can carry: application settings, form kinds for entity types and
 * entity containers, form field settings, national language settings and form settings. The enums
 * hold no behaviour.
 */
using System.Xml.Schema;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Xml;
using Cafe = AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project.WS
{
    #region UIProfileAppSetting

    /// <summary>
    /// Members take implicit values 0 to 9 in declaration order, so inserting or reordering one
    /// shifts every later value.
    /// </summary>
    public enum UIProfileAppSetting
    {
        EntityList,
        EntityContainerList,
        batchCount,
        fetchLimit,       
        printCompleteHitlist,
        listOnePage,
        viewerType,
        useAppletJarForIE,
        useAppletJarForIEEditable,
        showAudit
    }

    #endregion

    #region UIProfileEntityTypeFormType

    public enum UIProfileEntityTypeFormType
    {
        /// <summary>
        /// Besides zero, only odd values appear here and only even ones appear in the container
        /// form enum, so the two never share a nonzero value.
        /// </summary>
        Unspecified = 0,
        NewRecord = 1,
        Edit = 3,
        Inspect = 5
    }

    #endregion

    #region UIProfileEntityContainerTypeFormType

    public enum UIProfileEntityContainerTypeFormType
    {
        Unspecified = 0,
        Query = 2,
        List = 4,
        VersHist = 6
    }

    #endregion

    #region UIProfileFormFieldSetting

    public enum UIProfileFormFieldSetting
    {
        visible,
        ReadOnly,
        MustField,
        DefaultValue,
        MandatoryGroup,
        MergeGroup,
        UseRange
    }
    #endregion

    #region UIProfileNlsSetting

    public enum UIProfileNlsSetting
    {
        Languages,
        SelectedLanguage,
        shortLang,
        DecimalFormatter,
        IntegerFormatter,
        DateTimeFormatter,
        DateTimeFormatters,
        DateFormatter,
        DateFormatters,
        TimeFormatter,
        TimeFormatters
    }
    #endregion

    #region UIProfileFormSetting

    public enum UIProfileFormSetting
    {
        useVisibility
    }
    #endregion

} // end-of-namespace
