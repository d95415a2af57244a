/*
 * Sets up the HR classification application by handing a Bob classification application, an
 * HRClassificationDocument and the "HRClassification" output channel to the BCCApplication base.
 * The constructor that takes a language and cloud flag also seeds the archive document types with
 * the first class code when the list is empty. ConfigureEnvironment runs the base setup before
 * creating hot spots from the project descriptor. SetFieldProperties gives the Classification
 * field combo-box validation settings.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using Bob;

namespace DalmeVia.Common
{

    [XmlInclude(typeof(HRClassificationApplication))]
    [System.Serializable]
    public class HRClassificationApplication : BCCApplication
    {
        private static string outputChannelName = "HRClassification";
        public static string SolutionDisplayName
        {
            get { return "Digital Mailroom for HR – Classification"; }
        }
        /// <summary>
        /// This parameterless constructor does not call Init, so archive document types are not
        /// seeded on this path.
        /// </summary>
        public HRClassificationApplication() : base(new Bob.HRClassificationApplication(), new HRClassificationDocument(), outputChannelName, false)
        {
        }

        public HRClassificationApplication(RsoApi.Language lang, bool cloud) : base(new Bob.HRClassificationApplication(IXRARIX.Base.MemberParams.formatInterpretationList), new HRClassificationDocument(), outputChannelName, lang, cloud)
        {
            Init();
        }

        private void Init()
        {
            // The list is replaced only when it is empty, so existing entries are kept.
            if (ArchiveDocumentTypes.Count == 0)
            {
                List<ArchiveDocumentType> archiveDocumentTypes = new List<ArchiveDocumentType>
                {
                    new ArchiveDocumentType { Name = HRClassificationDocument.Classes[0] } // Unclassified
                };
                ArchiveDocumentTypes = archiveDocumentTypes;
            }
        }

        public override void ConfigureEnvironment(ProjectBaseBCC.Project project)
        {
            base.ConfigureEnvironment(project);
            CreateHotSpots(project.Descriptor);
        }

        /// <summary>
        ///   SetFieldProperties sets IEE validation properties for particular fields.
        /// </summary>
        /// <param name="bf"></param>
        protected override void SetFieldProperties(OutputField bf)
        {
            string bfName = bf.Name;
            if (bf.Parent != null)
            {
                // A child field's name is prefixed with its parent's name, so a parent "Doc" with
                // a child "Type" is matched as "DocType".
                bfName = ((OutputField)bf.Parent).Name + bf.Name;
            }

            switch (bfName)
            {
                case "Classification":
                    SetValidationProperties(bf, false, 10, true, ControlType.ComboBox);
                    break;
            }
        }
    }
}
