/*
 * Sets up the HR extraction application by handing a Bob extraction application, an
 * HRExtractionDocument and the "HRExtraction" output channel to the BCCApplication base. The
 * constructor that takes a language and cloud flag seeds archive document types from
 * HRClassificationDocument.Classes, skipping index 0. As a result, extraction covers every class
 * except the first. ConfigureEnvironment runs the base setup and then creates hot spots.
 * SetFieldProperties applies text-box validation settings to the field names that
 * HRExtractionDocument creates.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using Bob;
using IXRARIX.Base;
using RsoApi;
using System;

namespace DalmeVia.Common
{
    [XmlInclude(typeof(HRExtractionApplication))]
    [System.Serializable]
    public class HRExtractionApplication : BCCApplication
    {
        private static string outputChannelName = "HRExtraction";
        public static string SolutionDisplayName
        {
            get { return "Digital Mailroom for HR – Extraction"; }
        }
        /// <summary>
        /// Init is not called here, so archive document types are left as they are.
        /// </summary>
        public HRExtractionApplication() : base(new Bob.HRExtractionApplication(), new HRExtractionDocument(), outputChannelName, false)
        {
        }

        public HRExtractionApplication(RsoApi.Language lang, bool cloud) : base(new Bob.HRExtractionApplication(IXRARIX.Base.MemberParams.formatInterpretationList), new HRExtractionDocument(), outputChannelName, lang, cloud)
        {
            Init();
        }

        private void Init()
        {
            // Seeding happens only when no archive document types exist yet.
            if (ArchiveDocumentTypes.Count == 0)
            {
                List<ArchiveDocumentType> archiveDocumentTypes = new List<ArchiveDocumentType>();
                // Starting at 1 leaves out the first class code; with seven classes this adds the
                // six entries at indices 1 to 6.
                for (int i = 1; i < HRClassificationDocument.Classes.Length; i++)
                {
                    archiveDocumentTypes.Add(new ArchiveDocumentType() { Name = HRClassificationDocument.Classes[i] });
                }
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
                // A child's name is the parent name followed by its own, so only top-level fields,
                // or pairs whose names join to a case below, match.
                bfName = ((OutputField)bf.Parent).Name + bf.Name;
            }

            switch (bfName)
            {
                // All five cases pass the same arguments; fields with other names fall through and
                // keep their settings.
                case "FirstName":                   
                    SetValidationProperties(bf, true, 10,true, ControlType.TextBox);
                    break;
                case "LastName":
                    SetValidationProperties(bf, true, 10, true, ControlType.TextBox);
                    break;
                case "EmployeeID":
                    SetValidationProperties(bf, true, 10, true, ControlType.TextBox);
                    break;
                case "DocumentDate":
                    SetValidationProperties(bf, true, 10, true, ControlType.TextBox);
                    break;
                case "DateOfBirth":
                    SetValidationProperties(bf, true, 10, true, ControlType.TextBox);
                    break;
            }
        }

    }
}
