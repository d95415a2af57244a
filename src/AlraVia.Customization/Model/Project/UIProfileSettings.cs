using System.Collections.Generic;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Setting for type
    /// </summary>
    public enum SettingType {
        /// <summary>
        /// Values run from 0 to 4 in declaration order, so default(SettingType) is EntityType.
        /// GetProfileSettingNames and RenameProfileSetting use this value to choose which setting
        /// family to act on.
        /// </summary>
        EntityType, EntityContainer, PropertyType, APP, NLS
    };

    /// types in dialogs


    /// <summary>
    /// Defines the possible EntityTypeSettings which can be assigned to the UIProfile.
    /// <para/>
    /// Each setting can have a list of values assigned;
    /// therefore there is special API required to fill these settings; usually prop.getProfileSetting(EntityTypeSetting.available).add("IDO_All");
    /// <para/>
    /// returns the setting which shall be set
    /// </summary>
    public enum EntityTypeSetting
    {
        /// <summary>
        /// As the first member this is 0, so an uninitialized EntityTypeSetting means available.
        /// </summary>
        available,
        /// <summary>
        /// Attribut Reihenfolge im Suchmaske und Trefferliste ergibt sich
        /// aus der Reihenfolge im Dokumentmodel, wenn keine explizite Liste
        /// bekannt gegeben wird.
        /// </summary>
        allAttributesWithSortOrder
    };

    /// <summary>
    /// Defines the possible EntityContainerTypeSettings which can be assigned to the UIProfile.
    /// Each setting can have a list of values assigned;
    /// therefore there is special API required to fill these settings; usually prop.getProfileSetting(EntityContainerTypeSetting.available).add("IDO_All");
    /// </summary>
    public enum EntityContainerSetting {
        /// <summary>returns the setting which shall be set</summary>
        available, fetchLimit, QueryFullText, ListFullText,

        /// <summary>
        /// Attribut Reihenfolge im Suchmaske und Trefferliste ergibt sich
        /// aus der Reihenfolge im Dokumentmodel, wenn keine explizite Liste
        /// bekannt gegeben wird.
        /// </summary>
        allAttributesWithSortOrder,

        ///<summary>
        /// Sortierung der Trefferliste im Format
        /// PropertyType AscDsc PropertyType2 [,PropertyType3 ]*
        /// AscDsc={ASC|DESC}
        /// </summary>
        sortOrderingForHitList,

        /// <summary>
        /// This member has no doc comment. Its position is fixed by the members before it, so it is
        /// 6 and batchEditEnabled is 7.
        /// </summary>
        caseSensDB,

        /// <summary>
        /// is the folder batch edit enabled?
        /// </summary>
        batchEditEnabled
    };


    /// <summary>
    /// Defines the possible DialogTypes which can be assigned to the EntityTypeProfile.
    /// 
    /// <para/>
    /// returns the DialogType
    /// </summary>
    public enum EntityTypeDialogType
    {
        /// <summary>
        /// These values are odd on purpose, while EntityContainerDialogType uses the even values 2,
        /// 4 and 6. An integer dialog type then belongs to exactly one of the two enums, e.g. 3 is
        /// Edit and 4 is List. default(EntityTypeDialogType) is 0, which is not a named member.
        /// </summary>
        NewRecord = 1, Edit = 3, Inspect = 5
    };

    /// types in dialogs

    /// <summary>
    /// Defines the possible DialogTypes which can be assigned to the EntityTypeProfile.
    /// <para/>
    /// returns the DialogType
    /// </summary>
    public enum EntityContainerDialogType
    {
        /// <summary>
        /// These values are even and fill the gaps between the EntityTypeDialogType values, so 1 to
        /// 6 each name exactly one dialog. The value 0 is unnamed here as well.
        /// </summary>
        Query = 2, List = 4, VersHist = 6
    };


    /// <summary>
    /// Defines the types of DialogSettings which can be applied to a DialogType
    /// returns the DialogSetting
    /// </summary>
    public enum DialogSetting { 
        /// <summary>
        /// This is the only member and its value is 0, so default(DialogSetting) is useVisibility.
        /// </summary>
        useVisibility
    };


    /// settings 


    /// <summary>
    /// Defines the possible DialogFieldSettings which can be applied to a DialogType, when opening a dialog
    /// for the IDO.
    /// <para/>
    /// Some settings are predefined as boolean values, such as <code>visible</code>, <code>readOnly</code> and <code>mustField</code>.
    /// The remaining are assigned as a string-value, such as <code>defaultValue</code>.
    /// 
    /// </summary>
    public enum DialogFieldSetting
        {
            /// <summary>for boolean value</summary>
            visible, ReadOnly, MustField,
            
            /// <summary>for string value</summary>
            DefaultValue, MandatoryGroup, MergeGroup, UseRange
         };



    /// <summary>
    /// Defines the possible PropertyTypeSettings which can be applied to a PropertyType
    /// returns the DialogFieldSetting
    /// </summary>
    public enum PropertyTypeSetting {

        /// <summary>
        /// gets the todisplayedAttributeName of a PropertyType
        /// </summary>
        todisplayedAttributeName,

        /// <summary>
        /// gets the decimalFormatter of a PropertyType
        /// </summary>
        DecimalFormatter,

        /// <summary>
        /// gets the IntegerFormatter of a PropertyType
        /// </summary>
        IntegerFormatter,

        /// <summary>
        /// gets the dateTimeFormatter of a PropertyType
        /// </summary>
        DateTimeFormatter,

        /// <summary>
        /// gets the dateFormatter of a PropertyType
        /// </summary>
        DateFormatter,

        /// <summary>
        /// gets the timeFormatter of a PropertyType
        /// </summary>
        TimeFormatter,

        /// <summary>
        /// gets the checkScriptId of a PropertyType
        /// </summary>
        checkScriptId
    };

    /// <summary>
    /// Defines the possible NLSSettings
    /// returns the NLSSetting
    /// </summary>
    public enum NLSSetting
    {
        /// <summary>
        /// These names overlap with PropertyTypeSetting and APPSetting, such as DecimalFormatter
        /// and fetchLimit. Each enum is still a separate type and picks its own SetProfileSetting
        /// and GetProfileSetting overload, so equal names never collide.
        /// </summary>
        Languages,
        SelectedLanguage,
        shortLang,
        DecimalFormatter,
        IntegerFormatter,
        DateTimeFormatter,
        /// <summary>
        /// The singular and plural forms are separate members, for example DateTimeFormatter is 5
        /// and DateTimeFormatters is 6. Each is therefore its own setting.
        /// </summary>
        DateTimeFormatters,
        DateFormatter,
        DateFormatters,
        TimeFormatter,
        TimeFormatters

     };


    /// <summary>
    /// Defines the possible APPSettings
    /// returns the APPSetting
    /// </summary>
    public enum APPSetting
    {
        /// <summary>
        /// Declaration order sets the values 0 to 9. fetchLimit here is 3, while
        /// EntityContainerSetting.fetchLimit is 1, so they are not the same setting.
        /// </summary>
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
    };
}
