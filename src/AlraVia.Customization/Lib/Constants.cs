/*
 * Groups fixed identifiers into nested classes that act only as namespaces: each has a private
 * constructor, so none can be instantiated, and members are reached by path such as
 * Constants.Project.Type.Standard. Most identifiers are taken from Impl.ImplConstants when each
 * class is first used; a few are literal strings, and one is a sentinel object. The fields are
 * static readonly rather than const, so their values are read at run time instead of being
 * compiled into calling code.
 */
namespace AlraVia.Customization.Lib
{
    public class Constants
    {
        private Constants() {}

        //format
        public static readonly string ProjectFormatCurrentVersion = Impl.ImplConstants.DmsPvProjectFormatCurrentVersion;
        public static readonly string[] ProjectFormatCurrentCompatibleVersions = Impl.ImplConstants.DmsPvProjectFormatCurrentCompatibleVersions;

        public class Profile
        {
            private Profile() {}
            //name
            public class Name
            {
                private Name() {}
                public static readonly string DEFAULT = "defaultProfile";
            }

            //value
            public class Value
            {
                private Value() {}
                /// <summary>
                /// Sentinel distinct from null and from every other value. Undefined is private and
                /// has no equality overrides, so code outside Value cannot make another instance;
                /// test for it by reference against this field.
                /// </summary>
                public static readonly object UNDEFINED = new Undefined();

                private class Undefined
                {
                    public Undefined() {}
                }
            }            
        }


        public class Project
        {
            private Project() {}
            //type
            public class Type
            {
                private Type() {}
                /// <summary>
                /// These two are literal strings, while the ids in the classes below are taken from
                /// Impl.ImplConstants.
                /// </summary>
                public static readonly string Standard = "Standard";
                public static readonly string Enhanced = "Enhanced";
            }

            /// <summary>
            /// Each nested class holds only an Id, so callers write paths such as
            /// EntityTypes.DocRouting.Id.
            /// </summary>
            public class EntityTypes
            {
                private EntityTypes() {}
                public class ADCProperties
                {
                    private ADCProperties() {}
                    public static readonly string Id = Impl.ImplConstants.DmsEtADCProperties;
                }
                public class GUIConfig
                {
                    private GUIConfig() {}
                    public static readonly string Id = Impl.ImplConstants.DmsEtGUIConfig;
                }
                public class DocRouting
                {
                    private DocRouting() {}
                    public static readonly string Id = Impl.ImplConstants.DmsEtDocRouting;
                }
                public class DocuLinkView
                {
                    private DocuLinkView() {}
                    public static readonly string Id = Impl.ImplConstants.DmsEtDocuLinkView;
                }
                public class LocalizationInfo
                {
                    private LocalizationInfo() {}
                    public static readonly string Id = Impl.ImplConstants.DmsEtLocalizationInfo;
                }
            }
            
            /// <summary>
            /// Same layout as EntityTypes, with one Id per nested class.
            /// </summary>
            public class PropertyTypes
            {
                private PropertyTypes() {}
                public class Language
                {
                    private Language() {}
                    public static readonly string Id = Impl.ImplConstants.DmsPtLanguage;
                }
                public class ProfileName
                {
                    private ProfileName() {}
                    public static readonly string Id = Impl.ImplConstants.DmsPtProfileName;
                }
                public class ProjectId
                {
                    private ProjectId() {}
                    public static readonly string Id = Impl.ImplConstants.DmsPtProjectId;
                }
                public class ProjectName
                {
                    private ProjectName() {}
                    public static readonly string Id = Impl.ImplConstants.DmsPtProjectName;
                }
                public class ProjectType
                {
                    private ProjectType() {}
                    public static readonly string Id = Impl.ImplConstants.DmsPtProjectType;
                }
                public class ViewName
                {
                    private ViewName() {}
                    public static readonly string Id = Impl.ImplConstants.DmsPtViewName;
                }
            }
        }
    }

}
