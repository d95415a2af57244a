/*
 * Binds a BCCApplication to a GenericDocument and the "Custom" output channel. It also sets up hot
 * spots from the project descriptor when the environment is configured, and disposes its
 * BobApplication when a project is deleted. patchCodeClassificationCheck tests whether
 * classification by patch code sheet is paired with patch code separation, and
 * patchCodeClassificationCheckFailureText describes the settings that pairing requires.
 */
using Bob;
using DalmeVia.Common;

namespace DalmeVia.Common
{
    [System.Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(GenericBOBApplication))]
    public class GenericBOBApplication : BCCApplication
    {
        private static string outputChannelName = "Custom";
        public static string patchCodeClassificationCheckFailureText = "Classification by patch code sheet will work in combination with separation by patch code sheets only." +
            "\nSelect 'Document separation by patchcode sheets' (Profile Settings -> Separation) or deactivate 'Document classification by patch code sheet'";

        public GenericBOBApplication()
            : base(new BobApplication(), new GenericDocument(), outputChannelName, false)
        {
            // As in the ad hoc application, only this constructor assigns
            // ClassificationProperties.
            ClassificationProperties = new Common.ClassificationProperties();
        }

        public GenericBOBApplication(RsoApi.Language lang, bool cloud)
            : base(new BobApplication(IXRARIX.Base.MemberParams.formatInterpretationList), new GenericDocument(), outputChannelName, lang, cloud)
        {
        }

        public static string SolutionDisplayName { get { return "Custom"; } }

        public override void ConfigureEnvironment(ProjectBaseBCC.Project project)
        {
            base.ConfigureEnvironment(project);
            // Runs after the base configuration and uses the project's descriptor.
            base.CreateHotSpots(project.Descriptor);
        }

        public override void Delete(ProjectBaseBCC.Project project)
        {
            // The BobApplication is disposed before base.Delete is called.
            this.BobApplication.Dispose();
            base.Delete(project);
        }

        public bool patchCodeClassificationCheck()
        {
            // With this option off the result is always true. With it on, the result is true only
            // when separation is both automatic and in Patchcode mode. For example, automatic
            // separation in any other mode returns false.
            if (ClassificationProperties.EnableFromSeparationSheet)
            { 
                // Both conditions are required: automatic separation in a mode other than
                // Patchcode fails just as manual separation does.
                if (!SeparationProperties.Automatic || SeparationProperties.SeparationMode != SeparationModes.Patchcode)
                {
                  return false;
                }
            }

            return true;
        }
    }
}
