/*
 * Ties a BCCApplication to an AdHocDocument under the "Custom" output channel. One constructor
 * takes no arguments and the other takes a language and a cloud flag.
 */
using Bob;

namespace DalmeVia.Common
{
    public class AdHocApplication : BCCApplication
    {
        private static string outputChannelName = "Custom";

        public AdHocApplication()
            : base(new BobApplication(), new AdHocDocument(), outputChannelName, false)
        {
            // Only the parameterless constructor assigns ClassificationProperties; the language
            // and cloud constructor does not set it here.
            ClassificationProperties = new Common.ClassificationProperties();
        }


        public AdHocApplication(RsoApi.Language lang, bool cloud)
            : base(new BobApplication(IXRARIX.Base.MemberParams.formatInterpretationList), new AdHocDocument(), outputChannelName, lang, cloud)
        {
        }

        public static string SolutionDisplayName { get { return "Custom"; } }

    }
}
