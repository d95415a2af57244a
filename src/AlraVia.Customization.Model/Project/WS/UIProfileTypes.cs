/*
 * Converts form-type names read from XML text, and values of IXCafe.PUBLIC.FormType, into two
 * enums. One enum covers container forms (query, list, version history) and the other covers
 * entity forms (new record, edit, inspect). Each method starts from Unspecified and overwrites it
 * only on an exact match, so unrecognised input never throws. The methods are stateless and can be
 * called in any order.
 */
using System.Xml.Serialization;

namespace AlraVia.Customization.Model.Project.WS
{
    public static class UIProfileEntityContainerTypeFormTypeExtensions
    {
        /// <summary>
        /// A string switch compares ordinally, so matching is case-sensitive: "query" or null fall
        /// through and return Unspecified.
        /// </summary>
        public static UIProfileEntityContainerTypeFormType FromXmlString(string xmlString)
        {
            UIProfileEntityContainerTypeFormType returnValue = UIProfileEntityContainerTypeFormType.Unspecified;
            switch (xmlString)
            {
                case "Query":
                    returnValue = UIProfileEntityContainerTypeFormType.Query;
                    break;
                // The XML names differ from the enum names here, for example "Hitlist" gives List
                // and "VersionHistory" gives VersHist.
                case "Hitlist":
                    returnValue = UIProfileEntityContainerTypeFormType.List;
                    break;
                case "VersionHistory":
                    returnValue = UIProfileEntityContainerTypeFormType.VersHist;
                    break;
            }
            return returnValue;
        }

    /// <summary>
    /// Only the three container kinds map here; an entity form such as FORMEDIT yields Unspecified
    /// and is handled by UIProfileEntityTypeFormTypeExtensions.FromModelValue instead.
    /// </summary>
    public static UIProfileEntityContainerTypeFormType FromModelValue(IXCafe.PUBLIC.FormType formType)
    {
        UIProfileEntityContainerTypeFormType returnValue = UIProfileEntityContainerTypeFormType.Unspecified;
        switch (formType)
        {
            case IXCafe.PUBLIC.FormType.FORMQUERY:
                returnValue = UIProfileEntityContainerTypeFormType.Query;
                break;
            case IXCafe.PUBLIC.FormType.FORMLIST:
                returnValue = UIProfileEntityContainerTypeFormType.List;
                break;
            case IXCafe.PUBLIC.FormType.FORMVERSHIST:
                returnValue = UIProfileEntityContainerTypeFormType.VersHist;
                break;
        }
        return returnValue;
    }
    }

    public static class UIProfileEntityTypeFormTypeExtensions
    {
        /// <summary>
        /// Uses the same exact, case-sensitive matching as the container version, for example "New"
        /// gives NewRecord while "new" gives Unspecified.
        /// </summary>
        public static UIProfileEntityTypeFormType FromXmlString(string xmlString)
        {
            UIProfileEntityTypeFormType returnValue = UIProfileEntityTypeFormType.Unspecified;
            switch (xmlString)
            {
                case "New":
                    returnValue = UIProfileEntityTypeFormType.NewRecord;
                    break;
                case "Edit":
                    returnValue = UIProfileEntityTypeFormType.Edit;
                    break;
                case "Inspect":
                    returnValue = UIProfileEntityTypeFormType.Inspect;
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Only FORMNEW, FORMEDIT and FORMINSPECT map here, so a container value such as FORMQUERY
        /// returns Unspecified.
        /// </summary>
        public static UIProfileEntityTypeFormType FromModelValue(IXCafe.PUBLIC.FormType formType)
        {
            UIProfileEntityTypeFormType returnValue = UIProfileEntityTypeFormType.Unspecified;
            switch (formType)
            {
                case IXCafe.PUBLIC.FormType.FORMNEW:
                    returnValue = UIProfileEntityTypeFormType.NewRecord;
                    break;
                case IXCafe.PUBLIC.FormType.FORMEDIT:
                    returnValue = UIProfileEntityTypeFormType.Edit;
                    break;
                case IXCafe.PUBLIC.FormType.FORMINSPECT:
                    returnValue = UIProfileEntityTypeFormType.Inspect;
                    break;
            }
            return returnValue;
        }
    }
}
