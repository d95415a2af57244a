/*
 * Describes the classification document: its name, the one function type it allows, and the field
 * it creates on an output channel. Execute calls CreateFields, which adds a Classification
 * function. That function gets a project file name and the parallel Classes and ClassesDisplay
 * arrays. CreateFields then fills the field's combo box with one item per class code, paired with
 * its label. Both application classes also read Classes to seed archive document types, so the
 * order of its entries matters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using Bob;

namespace DalmeVia.Common
{
    public class HRClassificationDocument : BobDocument
    {
        public HRClassificationDocument()
        {
        }

        public override string Name
        {
            get { return "HRClassification"; }
        }

        public override void Execute(OutputChannel channel)
        {
            CreateFields(channel);
        }
        public override List<Type> GetLegalFunctions()
        {
            return new List<Type>{typeof (ClassificationFunction)};
        }

        public override DialogResult OpenPropertiesDialog(OutputChannel channel)
        {
            // The channel argument is not used; the dialog opens against the current project.
            return SettingsDialog.CreateAndOpen(ProjectManager.Instance.CurrentProject.Project);
        }


        public void CreateFields(OutputChannel channel)
        {

            var bParams = new ClassificationParams
            {
                DseFiles = new[] { "ClassificationHR.ipj" },
                Classes = Classes,
                ClassesDisplay = ClassesDisplay
            };

            var outField = AddBobFunction(channel, "Classification", typeof(ClassificationFunction).ToString(), bParams, true, 10);

            // A new list is assigned before items are added, so the combo box holds exactly the
            // entries added by the loop below.
            outField.PresentationProperties.ComboBoxSettings.List = new List<ComboBoxItem>();
            // The loop is bounded by Classes but also indexes ClassesDisplay, so both arrays must
            // have the same length and order. With seven entries, i = 0 pairs the first code with
            // "Unclassified".
            for (int i = 0; i < bParams.Classes.Length; i++)
            {
                outField.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(bParams.Classes[i], bParams.ClassesDisplay[i]));

            }

        }

        /// <summary>
        /// Each read builds a new array, so callers cannot change the shared list. Index 0 is the
        /// only type seeded by the classification application and is skipped by the extraction
        /// application.
        /// </summary>
        public static string[] Classes => new string[]
        {  "/OTBC/5CL2",//HRClassificationDocument.Classes[0] Unclassified
           "/OTBC/5EC2", //HRClassificationDocument.Classes[1]  Employment Contract
          "/OTBC/5I92" , //HRClassificationDocument.Classes[2]  I-9 Form
           "/OTBC/5EA2" ,//HRClassificationDocument.Classes[3]  Employment Application
           "/OTBC/5LA2" ,//HRClassificationDocument.Classes[4]   Internal Letter of Application
           "/OTBC/5RE2" ,//HRClassificationDocument.Classes[5]  Resume
          "/OTBC/5TF2" ,//HRClassificationDocument.Classes[6]  W-4 Tax Form
        };

        /// <summary>
        /// Must stay the same length and order as Classes, because entries are paired by index.
        /// </summary>
        private static string[] ClassesDisplay => new string[]
        {

             "Unclassified", //HRClassificationDocument.Classes[0]
            "Employment Contract", //HRClassificationDocument.Classes[1]
            "I-9 Form", //HRClassificationDocument.Classes[2]
            "Employment Application", //HRClassificationDocument.Classes[3]
            "Internal Letter of Application", //HRClassificationDocument.Classes[4]
            "Resume", //HRClassificationDocument.Classes[5]
           "W-4 Tax Form", //HRClassificationDocument.Classes[6]

        };


    }
}
